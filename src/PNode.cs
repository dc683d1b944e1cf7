using UnityEngine;

public class PNode {

    public int index;//the index of a node in map grids, to find out which node is next
    // Cost, including all costs comming from step to this node
    // It can help find the road direction
    public float G;
    public PNode parent;

    /// <summary>
    /// Fields keep their defaults here: index 0, G 0, parent null.
    /// </summary>
    public PNode(){
    }
}
