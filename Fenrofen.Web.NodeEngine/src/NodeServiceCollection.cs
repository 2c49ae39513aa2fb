/*
 * Typed list of NodeService objects built on CollectionBase: Add stores a service, and the indexer
 * casts the stored item back to NodeService.
 */
using System;
using System.Collections;

namespace Fenrofen.Web.NodeEngine
{
	/// <summary>
	/// Type safe collection of NodeService
	/// </summary>
	public class NodeServiceCollection:System.Collections.CollectionBase
	{
		public NodeServiceCollection()
			:base()
		{		}

		public virtual void Add(NodeService service)
		{
			List.Add(service);
		}


		public virtual  NodeService this[Int32 Index]
		{
			get{return (NodeService)List[Index];}

		}

	}
}
