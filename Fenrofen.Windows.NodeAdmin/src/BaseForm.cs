using System;
using System.Windows.Forms;
using Fenrofen.Web.NodeEngine;

namespace Fenrofen.Windows.NodeAdmin
{
	/// <summary>
	/// Base of the admin screens: the caption of their message boxes and the node's settings.
	/// </summary>
	public class BaseForm : System.Windows.Forms.Form
	{
		protected const string DEFAULT_MESSAGE_CAPTION = "NodeAdmin";

		protected NodeBase nodeConfig;

		public BaseForm()
		{
			nodeConfig = new NodeAccount();
		}
	}
}
