using System;
using System.Xml.Serialization;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Collections;

namespace Fenrofen.Web.NodeEngine
{
	#region CDX Transaction related classes

	/// <summary>
	/// This collection holds individual transaction details that are returned from the CDX node in response to a
	/// webmethod.  A NodeTransaction element contains the submissionId, Transaction information, and any systemMessages.
	/// </summary>
	public class NodeTransactionCollection : System.Collections.CollectionBase
	{
		public NodeTransactionCollection()
		{

		}

		/// <summary>
		/// Only NodeTransaction items can be added here, so the cast in the indexer always succeeds
		/// for items added this way.
		/// </summary>
		public virtual void Add(NodeTransaction tran)
		{
			this.List.Add(tran);
		}

		public virtual NodeTransaction this[int Index]
		{
			get
			{
				// An index outside zero to Count minus one throws ArgumentOutOfRangeException from
				// the underlying list.
				return (NodeTransaction)this.List[Index];
			}
		}
	}

	#endregion

}
