/*
 * Builds a random star-shaped polygon mesh on a new object at the origin and lets scene objects
 * drive its corners. Start first calls InitVertices, which places a center and a ring of points
 * and spawns one handle object per vertex. It then calls InitTriangle, which fans triangles out
 * from the center; this must come second because triangles index those vertices. Each Update
 * copies the handles' positions back into the vertices, so moving a handle reshapes the mesh.
 */
using UnityEngine;

namespace Effects
{
    public class DrawMesh : MonoBehaviour
    {
        [SerializeField]
        private int m_CountPoints = 10;
        [SerializeField]
        private Transform m_PointParent;
        [SerializeField]
        private GameObject m_PointSample;
        private Transform[] m_Points;
        private GameObject template;
        private GameObject result;
        private MeshFilter m_MeshFilter;
        private Mesh m_Mesh;
        private MeshRenderer m_MeshRenderer;
        private int[] triangles;
        private void Start()
        {
            template = new GameObject();
            // Instantiate clones the empty template, so template also stays in the scene as a second empty
            // object.
            result = Instantiate(template,Vector3.zero,Quaternion.identity);
            result.name = "Result";
            m_MeshFilter = result.AddComponent<MeshFilter>();
            m_MeshRenderer = result.AddComponent<MeshRenderer>();
            m_Mesh = new Mesh();

            InitVertices();
            InitTriangle();
            m_MeshFilter.sharedMesh = m_Mesh;
        }
        private void InitVertices()
        {
            Vector3[] vertices = new Vector3[m_CountPoints + 1];
            m_Points = new Transform[vertices.Length];
            vertices[0] = Vector3.zero;
            float radius = 1;
            // Example: with m_CountPoints 10 the step is 36°, which puts vertices 1 to 10 at 0°,
            // 36° up to 324°, each at a random radius from 0.4 to 1, and vertex 0 at the center.
            float angleStep = 360f / m_CountPoints;
            float currentAngle = 0;
            Vector3 currentPoint = new Vector3();
            for (int i = 1; i < vertices.Length; i++)
            {
                radius = Random.Range(0.4f, 1f);
                currentPoint.x = radius * Mathf.Cos(currentAngle * Mathf.Deg2Rad);
                currentPoint.y = radius * Mathf.Sin(currentAngle * Mathf.Deg2Rad);
                vertices[i] = currentPoint;
                currentAngle += angleStep;
            }
            m_Mesh.vertices = vertices;
            for (int i = 0; i < m_Mesh.vertices.Length; i++)
            {
                // Handle i sits on vertex i and is named i + 1, and Update pairs handles with
                // vertices by index.
                m_Points[i] = Instantiate(m_PointSample, m_Mesh.vertices[i], Quaternion.identity).transform;
                m_Points[i].name = (i+1).ToString();
                m_Points[i].SetParent(m_PointParent);
            }
        }
        private void InitTriangle()
        {
            // The array has room for m_CountPoints + 1 triangles, but the loop fills
            // m_CountPoints, so the last three indices stay 0 and form a triangle with no area.
            // With 10 points there are 33 entries, i runs from 0 to 9, and i = 9 wraps around to
            // (10, 0, 1).
            triangles = new int[(m_CountPoints + 1) * 3];

            for (int i = 0; i < triangles.Length / 3 - 1; i++)
            {
                if (i == triangles.Length / 3 - 2)
                {
                    triangles[i * 3] = i + 1;
                    triangles[i * 3 + 1] = 0;
                    triangles[i * 3 + 2] = 1;
                }
                else
                {
                    triangles[i * 3] = i + 1;
                    triangles[i * 3 + 1] = 0;
                    // Each triangle goes outer vertex, center, next outer vertex, which is
                    // clockwise in the xy plane.
                    triangles[i * 3 + 2] = i + 2;
                }
            }
            m_Mesh.triangles = triangles;
            Debug.Log(m_Mesh.triangles.Length);
        }
        private void Update()
        {
            m_Mesh = m_MeshFilter.mesh;
            Vector3[] newVertices = new Vector3[m_Mesh.vertices.Length];
            for (int i = 0; i < m_Mesh.vertices.Length; i++)
            {
                // World positions are written as local vertices, and the two agree only while
                // Result stays at the origin without rotation or scale.
                newVertices[i] = m_Points[i].transform.position;
            }
            m_Mesh.vertices = newVertices;
            m_MeshFilter.sharedMesh = m_Mesh;
        }
    }
}
