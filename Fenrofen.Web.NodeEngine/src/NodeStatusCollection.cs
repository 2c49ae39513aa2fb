/*
 * Typed list of NodeStatus objects built on CollectionBase: Add stores a status, and the indexer
 * casts the stored item back to NodeStatus.
 */
using System;
using System.Collections;

namespace Fenrofen.Web.NodeEngine
{
	/// <summary>
	/// Type safe collection of NodeStatus
	/// 
	/// </summary>
	public class NodeStatusCollection:System.Collections.CollectionBase
	{
		public NodeStatusCollection()
			:base()
		{		}

		public virtual void Add(NodeStatus status)
		{
			List.Add(status);
		}


		public virtual  NodeStatus this[Int32 Index]
		{
			get{return (NodeStatus)List[Index];}

		}

	}
}
