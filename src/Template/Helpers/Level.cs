/*
 * Level record with nodes. ReturnNodeById returns the first node with a matching id, or null.
 */
using System.Collections.Generic;
using System.Linq;

namespace Template.Helpers
{
	public class Level : DbItem
	{
		public int levelId;
		public List<Node> nodes;
		
		public Node ReturnNodeById(int id)
		{
			return nodes.FirstOrDefault(node => node.nodeId == id);
		}
	}
}
