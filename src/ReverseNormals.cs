/*
 * Turns a mesh inside out when it starts, in edit mode as well as play mode. Every normal is
 * negated, and each triangle's first two indices are swapped, which reverses the winding so faces
 * render from the other side.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter))]
public class ReverseNormals : MonoBehaviour
{
    #region Mono Functions
        private void Start()
        {
            MeshFilter filter = GetComponent(typeof(MeshFilter)) as MeshFilter;

            if (filter != null)
            {
                // MeshFilter.mesh gives this object its own mesh instance, so the shared mesh
                // asset is not changed.
                Mesh mesh = filter.mesh;

                Vector3[] normals = mesh.normals;

                for (int i = 0; i < normals.Length; i++)
                {
                    normals[i] = -normals[i];
                }

                // The array is a copy, so it has to be assigned back for the flipped normals to
                // apply.
                mesh.normals = normals;

                for (int m = 0; m < mesh.subMeshCount; m++)
                {
                    int[] triangles = mesh.GetTriangles(m);

                    // Swapping two of three indices reverses winding, e.g. (0,1,2) becomes
                    // (1,0,2). Each submesh is rewritten into its own slot.
                    for (int i = 0; i < triangles.Length; i += 3)
                    {
                        int temp = triangles[i + 0];
                        triangles[i + 0] = triangles[i + 1];
                        triangles[i + 1] = temp;
                    }

                    mesh.SetTriangles(triangles, m);
                }
            } 
        }
    #endregion
}
