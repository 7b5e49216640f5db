/*
 * On Awake, turns each vertex of _mesh into a path node of the MoveAlongPath on this object,
 * replacing its _nodes, then places the object on the last node. Each vertex is rotated by
 * _rotation about the origin; output component j takes the axis _axisOutput[j], negated when
 * _mirrorOutput[j] is set.
 */
using UnityEngine;

public class SetPathNodesFromMesh : MonoBehaviour
{
    public Mesh _mesh;
    public Vector3 _rotation;
    public Axis[] _axisOutput = { Axis.X, Axis.Y, Axis.Z };
    public bool[] _mirrorOutput = new bool[3];

    private MoveAlongPath _moveAlongPath;

    void Awake()
    {
        _moveAlongPath = GetComponent<MoveAlongPath>();
        if(_mesh != null)
        {
            _moveAlongPath._nodes = new Vector3[_mesh.vertices.Length];
            for(int i = 0; i < _mesh.vertices.Length; i++)
            {
                Vector3 vert = Vector3Extensions.RotatePointAroundPivot(_mesh.vertices[i], Vector3.zero, _rotation);
                Vector3 node = Vector3.zero;
                for (int j = 0; j < 3; j++)
                {
                    int mirror = _mirrorOutput[j] ? -1 : 1;
                    // Example: outputs Z, Y, X with only the first mirrored turn (1, 2, 3) into
                    // (-3, 2, 1).
                    switch (_axisOutput[j])
                    {
                        case Axis.X:
                            node[j] = vert.x * mirror;
                            break;
                        case Axis.Y:
                            node[j] = vert.y * mirror;
                            break;
                        case Axis.Z:
                            node[j] = vert.z * mirror;
                            break;
                    }
                }
                _moveAlongPath._nodes[i] = node;
            }

            transform.position = _moveAlongPath._nodes[_moveAlongPath._nodes.Length - 1];
        }
    }
}
