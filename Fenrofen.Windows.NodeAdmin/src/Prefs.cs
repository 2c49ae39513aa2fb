/*
 * Keeps the last node address in a binary file under the user's local application data folder.
 * Constructing a Prefs loads it, first writing the default value to a new file if none exists;
 * Save writes the current value back.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Fenrofen.Windows.NodeAdmin
{
	/// <summary>
	/// User preferences persisted in the local application data folder.
	/// </summary>
	[Serializable] 
	public class Prefs
	{
		private string m_path = Application.LocalUserAppDataPath + "\\NodeAdminPrefs.dat";

		private string m_lastNodeAddress = "https://epacdxnode.net/cdx/services/NetworkNodePortType_V10";

		public Prefs()
		{
			Load();
		}

		public string LastNodeAddress
		{
			get
			{
				return m_lastNodeAddress;
			}
			set
			{
				m_lastNodeAddress = value;
			}
		}

		public void Save()
		{
			FileStream fs = new FileStream(m_path, FileMode.Create);
			BinaryWriter writer = new BinaryWriter(fs);

			try
			{
				// The file holds a boolean telling whether a string follows, so a null address is
				// read back as null.
				writer.Write(m_lastNodeAddress != null);
				if (m_lastNodeAddress != null)
				{
					writer.Write(m_lastNodeAddress);
				}
				writer.Flush();
			}
			finally
			{
				fs.Close();
			}
		}

		private void Load()
		{
			if (!File.Exists(m_path))
			{
				// Writing the defaults first means the open below finds an existing file.
				Save();
			}

			FileStream fs = new FileStream(m_path, FileMode.Open);
			
			try
			{
				// Read the stored preference values from the file
				BinaryReader reader = new BinaryReader(fs);
				bool hasAddress = reader.ReadBoolean();
				m_lastNodeAddress = hasAddress ? reader.ReadString() : null;
			}
			finally
			{
				fs.Close();
			}
		}
	}
}
