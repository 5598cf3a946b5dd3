// Stand-in for the node-graph editor asset (Node Editor Framework): a canvas of nodes, each with at most one outgoing connection, loaded from JSON.
using System.Collections.Generic;
using UnityEngine;

namespace NodeEditorFramework {
	public class Node : ScriptableObject {
		public List<NodeOutput> Outputs = new List<NodeOutput>();
		// Index into the canvas's nodes of the node this one connects to; -1 = none.
		[SerializeField] internal int output = -1;
	}

	public class NodeOutput {
		Node connected;
		public NodeOutput() { }
		public NodeOutput(Node connected) { this.connected = connected; }
		public Node GetNodeAcrossConnection() => connected;
	}

	public class NodeCanvas : ScriptableObject, ISerializationCallbackReceiver {
		public List<Node> nodes = new List<Node>();
		public float PatternPadTime;
		[SerializeField] int startNode;
		public Node StartNode { get; private set; }
		public void OnAfterDeserialize() {
			if (nodes == null) nodes = new List<Node>();
			StartNode = startNode >= 0 && startNode < nodes.Count ? nodes[startNode] : null;
			foreach (Node n in nodes) {
				if (n == null) continue;
				if (n.Outputs == null) n.Outputs = new List<NodeOutput>(); else n.Outputs.Clear();
				if (n.output >= 0 && n.output < nodes.Count) n.Outputs.Add(new NodeOutput(nodes[n.output]));
			}
		}
	}
}
