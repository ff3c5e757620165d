/*
 * Builds a flat, single-colour outline sprite behind a mesh renderer by redrawing the mesh's
 * textured triangles into a pixel canvas at 100 pixels per world unit. Start reads the prototype's
 * mesh, main texture and bounds. For each triangle, DrawResultTexture maps opaque source texels
 * through a per-triangle rotation and scale into the canvas, so the canvas ends up holding the
 * mesh's visible silhouette in m_Color. DrawOutline then fills enclosed holes, grows the
 * silhouette by m_Border pixels into result, and can clear the interior. The fields index1 to
 * index3 are shared state that callers must set before DrawResultTexture, GetUV or ChangePosition,
 * and DoSpriteColor finally pulses the sprite's tint with DOTween.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Spine.Unity;
using DG.Tweening;

namespace Effects
{
    public class MeshOutline : MonoBehaviour
    {
        /// <summary>
        /// When true, DrawOutline clears every result pixel covered by the filled silhouette,
        /// leaving only the band added by dilation.
        /// </summary>
        public bool isEmptyInside;
        /// <summary>
        /// Source texels count as opaque only when their alpha is strictly greater than this value.
        /// </summary>
        public float limitOfAlfa = 0.2f;
        /// <summary>
        /// When true, DrawResultTexture scales texel offsets by the ratio of each triangle's texel
        /// box to its canvas box instead of mapping one texel to one canvas pixel.
        /// </summary>
        public bool isUseMultiply;
        [SerializeField] private MeshRenderer m_MeshRendererPrototype;
        /// <summary>
        /// Width in pixels of the transparent margin around the canvas, and the radius of the
        /// square dilation in DrawResult.
        /// </summary>
        [SerializeField] private int m_Border = 5;
        /// <summary>
        /// Colour painted into the silhouette and outline, and the colour DoSpriteColor tweens back
        /// to.
        /// </summary>
        [SerializeField] private Color m_Color = Color.white;
        private MeshFilter m_MeshFilterPrototype;
        private MeshRenderer m_MeshRenderer;
        private Mesh m_Mesh;
        /// <summary>
        /// One texture per triangle, filled only by GetUV; slots stay null until then.
        /// </summary>
        private Texture2D[] m_ArrayOfTexture;
        private Texture2D m_MainTexture;
        /// <summary>
        /// World-space bounds of the prototype renderer, set in Start and read by
        /// CoordinateToResultPixel and ChangePosition.
        /// </summary>
        private float left;
        private float right;
        private float top;
        private float bottom;
        /// <summary>
        /// Positions in m_Mesh.triangles of the current triangle's corners (i*3, i*3+1, i*3+2). The
        /// methods that use them read these fields, not their index argument, for the corners.
        /// </summary>
        private int index1;
        private int index2;
        private int index3;
        /// <summary>
        /// Bounding box of the mesh's local-space vertices, used to normalise vertex positions to
        /// 0..1.
        /// </summary>
        private float minVertX;
        private float maxVertX;
        private float minVertY;
        private float maxVertY;
        private Vector2 pivot;
        /// <summary>
        /// Working canvas. It is first sized to the renderer bounds for rasterising, then replaced
        /// in Start by a copy of result at the bordered size for DrawOutline.
        /// </summary>
        private Texture2D texture;
        /// <summary>
        /// Texture of the outline sprite, larger than the first canvas by m_Border on every side.
        /// </summary>
        private Texture2D result;
        private SpriteRenderer sp;
        private SkeletonAnimation m_SkeletonAnimation;
        private Texture2D m_ExampleTexture;
        private float mulX;
        private float mulY;
        /// <summary>
        /// Canvas-pixel corners of the current triangle; the pointMesh fields below hold its texel
        /// corners. pointVert1 and pointMesh1 are the anchor pair that GetPixel maps between.
        /// </summary>
        private Point pointVert1;
        private Point pointVert2;
        private Point pointVert3;
        private Point pointMesh1;
        private Point pointMesh2;
        private Point pointMesh3;
        private int minMeshX;
        private int maxMeshX;
        private int minMeshY;
        private int maxMeshY;
        /// <summary>
        /// Reused in two ways: as the current triangle's canvas box in DrawResultTexture, and later
        /// as the clamped dilation window in DrawResult.
        /// </summary>
        private int minX;
        private int maxX;
        private int minY;
        private int maxY;
        private float alfaVert;
        private float alfaMesh;
        /// <summary>
        /// Rotation in radians from the texel edge direction to the canvas edge direction, read by
        /// GetPixel.
        /// </summary>
        private float angle;
        /// <summary>
        /// Cosine and sine of a sprite's z rotation. With the fields down to O, these are set by
        /// the GameObject overload of DrawResultTexture for FindCoordinatePixel.
        /// </summary>
        private float cos;
        private float sin;
        private float widthSprite;
        private float heightSprite;
        private float leftSprite;
        private float bottomSprite;
        private Vector2 O;
        private float alfa;
        /// <summary>
        /// Signed angle in degrees of the current triangle's first UV edge, set by GetUV and
        /// subtracted in ChangePosition.
        /// </summary>
        private float textureAngle;

        private void Start()
        {
            // The filter is taken from the prototype renderer's object when it is not already set.
            if (m_MeshFilterPrototype == null)
            {
                m_MeshFilterPrototype = m_MeshRendererPrototype.GetComponent<MeshFilter>();
            }
            m_SkeletonAnimation = GetComponent<SkeletonAnimation>();
            m_Mesh = m_MeshFilterPrototype.mesh;
            m_MainTexture = (Texture2D)m_MeshRendererPrototype.material.mainTexture;
            Debug.Log(m_Mesh.triangles.Length / 3);
            // One slot per triangle, since the triangles array holds three vertex indices per
            // triangle; 12 indices give 4 slots.
            m_ArrayOfTexture = new Texture2D[m_Mesh.triangles.Length / 3];
            Debug.Log(m_MeshRendererPrototype.bounds.min+" "+m_MeshRendererPrototype.bounds.max);
            left = m_MeshRendererPrototype.bounds.min.x;
            bottom = m_MeshRendererPrototype.bounds.min.y;
            right = m_MeshRendererPrototype.bounds.max.x;
            top = m_MeshRendererPrototype.bounds.max.y;
            // Canvas resolution is 100 pixels per world unit. Bounds of 2.5 by 1.2 units give a
            // 250 by 120 canvas, and the int cast drops any fraction.
            int width = (int)((m_MeshRendererPrototype.bounds.max.x - m_MeshRendererPrototype.bounds.min.x)/0.01f);
            int height = (int)((m_MeshRendererPrototype.bounds.max.y - m_MeshRendererPrototype.bounds.min.y) / 0.01f);
            texture = new Texture2D(width, height);
            // Seeds the min/max scan with the first vertex; a mesh with no vertices throws here.
            minVertX = maxVertX = m_Mesh.vertices[0].x;
            minVertY = maxVertY = m_Mesh.vertices[0].y;
            for (int i = 0; i < m_Mesh.vertices.Length; i++)
            {
                if (m_Mesh.vertices[i].x < minVertX)
                {
                    minVertX = m_Mesh.vertices[i].x;
                }
                if (m_Mesh.vertices[i].x > maxVertX)
                {
                    maxVertX = m_Mesh.vertices[i].x;
                }
                if (m_Mesh.vertices[i].y < minVertY)
                {
                    minVertY = m_Mesh.vertices[i].y;
                }
                if (m_Mesh.vertices[i].y > maxVertY)
                {
                    maxVertY = m_Mesh.vertices[i].y;
                }
            }
            // The extra m_Border pixels on each side give the dilation room and put corner (0,0)
            // outside the silhouette for the flood fill.
            result = new Texture2D(width + m_Border * 2, height + m_Border * 2);
            GameObject resultObject = new GameObject();
            resultObject.transform.SetParent(transform);
            resultObject.name = "res";
            sp = resultObject.AddComponent(typeof(SpriteRenderer)) as SpriteRenderer;
            // One below the prototype, so the outline draws behind the mesh.
            sp.sortingOrder = m_MeshRendererPrototype.sortingOrder - 1;
            // Both textures are cleared so that alpha 0 marks every pixel not yet drawn, which the
            // flood fill and dilation depend on.
            for (int i = 0; i < texture.width; i++)
            {
                for (int j = 0; j < texture.height; j++)
                {
                    texture.SetPixel(i, j, Color.clear);
                }
            }
            for (int i = 0; i < result.width; i++)
            {
                for (int j = 0; j < result.height; j++)
                {
                    result.SetPixel(i, j, Color.clear);
                }
            }
            // With a centre pivot, placing the sprite at the bounds centre lines it up with the
            // mesh. Sprite.Create's default of 100 pixels per unit matches the canvas scale.
            sp.sprite = Sprite.Create(result, new Rect(0, 0, result.width, result.height), new Vector2(0.5f, 0.5f));
            sp.transform.position = m_MeshRendererPrototype.bounds.center;
            
            // Rasterise each triangle; index1..index3 must be set before each DrawResultTexture
            // call.
            for (int i = 0; i < m_ArrayOfTexture.Length; i++)
            {
                index1 = i * 3;
                index2 = i * 3 + 1;
                index3 = i * 3 + 2;
                DrawResultTexture(i);
            }
            // Copy the silhouette into result offset by m_Border, then rebuild the canvas at
            // result's size so DrawOutline works in bordered coordinates.
            texture.Apply();
            result.SetPixels(m_Border, m_Border, texture.width, texture.height, texture.GetPixels());
            Destroy(texture);
            texture = new Texture2D(result.width, result.height);
            texture.SetPixels(result.GetPixels());
            texture.Apply();
            DrawOutline();
            result.Apply();
            // Starts by fading to clear, then alternates.
            DoSpriteColor(true, 0.5f);
        }

        /// <summary>
        /// Variant of the triangle loop in Start that rasterises one triangle every half second and
        /// applies the canvas after each, so progress appears step by step.
        /// </summary>
        private IEnumerator Draw()
        {
            for (int i=0;i< m_ArrayOfTexture.Length;i++)
            {
                index1 = i * 3;
                index2 = i * 3 + 1;
                index3 = i * 3 + 2;
                DrawResultTexture(i);
                texture.Apply();
                yield return new WaitForSeconds(0.5f);
            }
        }

        /// <summary>
        /// Rasterises the triangle at index1..index3; the argument itself is not used for the
        /// corners. Each texel in the triangle's UV box of m_MainTexture is rotated and scaled
        /// about the first corner into canvas space. It is painted m_Color if it lands inside the
        /// canvas triangle and its alpha exceeds limitOfAlfa.
        /// </summary>
        private void DrawResultTexture(int index)
        {
            pointVert1 = GetCoordinateResultPixel(m_Mesh.vertices[m_Mesh.triangles[index1]]);
            pointVert2 = GetCoordinateResultPixel(m_Mesh.vertices[m_Mesh.triangles[index2]]);
            pointVert3 = GetCoordinateResultPixel(m_Mesh.vertices[m_Mesh.triangles[index3]]);
            // A canvas pixel is accepted only when isGoodSide returns true for all three Line
            // objects. Each Line is built from one edge's two corners plus the opposite corner.
            Line line1 = new Line(pointVert1, pointVert2, pointVert3);
            Line line2 = new Line(pointVert2, pointVert3, pointVert1);
            Line line3 = new Line(pointVert3, pointVert1, pointVert2);
            minX = Min(pointVert1.x, pointVert2.x, pointVert3.x);
            maxX = Max(pointVert1.x, pointVert2.x, pointVert3.x);
            minY = Min(pointVert1.y, pointVert2.y, pointVert3.y);
            maxY = Max(pointVert1.y, pointVert2.y, pointVert3.y);
            Vector2 edgeVector = new Vector2(pointVert2.x - pointVert1.x, pointVert2.y - pointVert1.y);
            Vector2 xAxis = new Vector2(1, 0);
            // Signed edge angle: the dot product with the x axis gives the cosine, Acos gives
            // 0..180 degrees, and a negative y flips the sign. Edge (0,5) gives 90, (0,-5) gives
            // -90, and (-3,0) gives 180.
            float cosA = (edgeVector.x * xAxis.x + edgeVector.y * xAxis.y) / (Mathf.Sqrt(edgeVector.x * edgeVector.x + edgeVector.y * edgeVector.y) * Mathf.Sqrt(xAxis.x * xAxis.x + xAxis.y * xAxis.y));
            alfaVert = 57.29578f * Mathf.Acos(cosA);
            if (edgeVector.y < 0)
            {
                alfaVert = -alfaVert;
            }
            // The same angle is computed for the matching edge in texel space; the difference is
            // how far a texel must turn to line up with the canvas.
            pointMesh1 = GetCoordinateMainPixel(m_Mesh.uv[m_Mesh.triangles[index1]]);
            pointMesh2 = GetCoordinateMainPixel(m_Mesh.uv[m_Mesh.triangles[index2]]);
            pointMesh3 = GetCoordinateMainPixel(m_Mesh.uv[m_Mesh.triangles[index3]]);
            edgeVector = new Vector2(pointMesh2.x - pointMesh1.x, pointMesh2.y - pointMesh1.y);
            cosA = (edgeVector.x * xAxis.x + edgeVector.y * xAxis.y) / (Mathf.Sqrt(edgeVector.x * edgeVector.x + edgeVector.y * edgeVector.y) * Mathf.Sqrt(xAxis.x * xAxis.x + xAxis.y * xAxis.y));
            alfaMesh = 57.29578f * Mathf.Acos(cosA);
            if (edgeVector.y < 0)
            {
                alfaMesh = -alfaMesh;
            }
            minMeshX = Min(pointMesh1.x, pointMesh2.x, pointMesh3.x);
            maxMeshX = Max(pointMesh1.x, pointMesh2.x, pointMesh3.x);
            minMeshY = Min(pointMesh1.y, pointMesh2.y, pointMesh3.y);
            maxMeshY = Max(pointMesh1.y, pointMesh2.y, pointMesh3.y);
            if (isUseMultiply)
            {
                // mulX pairs the long sides of the two boxes and mulY the short sides. A 40 by 20
                // texel box over a 20 by 10 canvas box gives 2 and 2, so GetPixel halves texel
                // offsets.
                mulX = 1f * Max(maxMeshX - minMeshX, maxMeshY - minMeshY) / Max(maxX - minX, maxY - minY);
                mulY = 1f * Min(maxMeshX - minMeshX, maxMeshY - minMeshY) / Min(maxX - minX, maxY - minY);
            }
            else
            {
                mulX = 1;
                mulY = 1;
            }
            // Example: a canvas edge at 90 degrees and a texel edge at 0 degrees give π/2 radians.
            angle = alfaVert - alfaMesh;
            angle = angle * Mathf.Deg2Rad;
            // Upper bounds are exclusive, so the last texel column and row of the box are not
            // visited.
            for (int i = minMeshX; i < maxMeshX; i++)
            {
                for (int j = minMeshY; j < maxMeshY; j++)
                {
                    // The inside test runs in canvas space after mapping, so a texel counts when
                    // it lands inside the canvas triangle.
                    Point point = GetPixel(i, j);
                    if (line1.isGoodSide(point.x, point.y) && line2.isGoodSide(point.x, point.y) && line3.isGoodSide(point.x, point.y))
                    {
                        Color color = m_MainTexture.GetPixel(i, j);
                        if (color.a > limitOfAlfa)
                        {
                            texture.SetPixel(point.x, point.y, m_Color);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Maps texel (i,j) to a canvas pixel: take the offset from pointMesh1, rotate it by angle
        /// and round, then divide by mulX/mulY and attach it to pointVert1. Example: with
        /// pointMesh1 (100,100) and texel (110,100), an angle of π/2 turns the offset into (0,10).
        /// With pointVert1 (30,40) and both multipliers 1, the result is (30,50).
        /// </summary>
        private Point GetPixel(int i, int j)
        {
            int x = i - pointMesh1.x;
            int y = j - pointMesh1.y;
            int x1 = Mathf.RoundToInt(x * Mathf.Cos(angle) - y * Mathf.Sin(angle));
            int y1 = Mathf.RoundToInt(x * Mathf.Sin(angle) + y * Mathf.Cos(angle));
            x1 = x1 + pointMesh1.x;
            y1 = y1 + pointMesh1.y;
            x = Mathf.RoundToInt(pointVert1.x - (pointMesh1.x - x1)/mulX);
            y = Mathf.RoundToInt(pointVert1.y - (pointMesh1.y - y1)/mulY);
            return new Point(x, y);
           
        }

        /// <summary>
        /// Reads a texel from a per-triangle texture; the slot must have been filled by GetUV.
        /// </summary>
        private Color GetPixelColor(int index, int i, int j)
        {
            return m_ArrayOfTexture[index].GetPixel(i, j);
        }
        /// <summary>
        /// Tweens the outline sprite's colour to clear when direction is true, or to m_Color when
        /// it is false, over time seconds. On completion it calls itself with the other direction,
        /// so the pulse has no end condition here.
        /// </summary>
        public void DoSpriteColor(bool direction, float time)
        {
            if (direction)
            {
                sp.DOColor(Color.clear, time).OnComplete(() =>
                {
                    DoSpriteColor(!direction, time);
                }
);
            }
            else
            {
                sp.DOColor(m_Color, time).OnComplete(() =>
                {
                    DoSpriteColor(!direction, time);
                }
                );
            }
        }
        
        /// <summary>
        /// Turns the bordered silhouette into the final sprite. A flood fill from the corner marks
        /// transparent pixels connected to the outside; any transparent pixel left unmarked is an
        /// enclosed hole and is filled with m_Color, and marked pixels are cleared again. The
        /// filled shape is copied to result and m_ExampleTexture, each opaque pixel then dilates
        /// into result by m_Border, and isEmptyInside can remove the interior.
        /// </summary>
        private void DrawOutline()
        {
            Color fillMarker;
            // The marker only has to differ from m_Color so marked pixels can be told apart from
            // silhouette pixels. Being opaque, it also stops the fill from revisiting them.
            if (m_Color == Color.black)
            {
                fillMarker = Color.white;
            }
            else
            {
                fillMarker = Color.black;
            }
            List<Point> points = new List<Point>();
            // Corner (0,0) lies in the m_Border margin, so it is outside the silhouette whenever
            // m_Border is at least 1. It is marked without checking.
            Point point = new Point(0, 0);
            points.Add(point);
            texture.SetPixel(0, 0, fillMarker);
            // Breadth-first fill through 4-connected neighbours whose alpha is exactly 0. Each
            // pixel is marked as it is queued, so it is queued at most once. RemoveAt(0) shifts
            // the list, so each dequeue costs time in proportion to the queue length.
            while (points.Count > 0)
            {
                point = points[0];
                if (point.x - 1 >= 0)
                {
                    if (texture.GetPixel(point.x - 1, point.y).a == 0)
                    {
                        texture.SetPixel(point.x - 1, point.y, fillMarker);
                        points.Add(new Point(point.x - 1, point.y));
                    }
                }
                if (point.x + 1 < texture.width)
                {
                    if (texture.GetPixel(point.x + 1, point.y).a == 0)
                    {
                        texture.SetPixel(point.x + 1, point.y, fillMarker);
                        points.Add(new Point(point.x + 1, point.y));
                    }
                }
                if (point.y - 1 >= 0)
                {
                    if (texture.GetPixel(point.x, point.y - 1).a == 0)
                    {
                        texture.SetPixel(point.x, point.y - 1, fillMarker);
                        points.Add(new Point(point.x, point.y - 1));
                    }
                }
                if (point.y + 1 < texture.height)
                {
                    if (texture.GetPixel(point.x, point.y + 1).a == 0)
                    {
                        texture.SetPixel(point.x, point.y + 1, fillMarker);
                        points.Add(new Point(point.x, point.y + 1));
                    }
                }
                points.RemoveAt(0);
            }
            // Example: a ring-shaped silhouette leaves its centre unreached, so the centre becomes
            // m_Color while the reached outside goes back to clear.
            for (int i = 0; i < texture.width; i++)
            {
                for (int j = 0; j < texture.height; j++)
                {
                    if (texture.GetPixel(i, j).a == 0)
                    {
                        texture.SetPixel(i, j, m_Color);
                    }
                    else
                    {
                        // Only marker pixels match here, because silhouette pixels hold m_Color.
                        if (texture.GetPixel(i, j) == fillMarker)
                        {
                            texture.SetPixel(i, j, Color.clear);
                        }
                    }
                }
            }
            // Snapshot of the filled silhouette for the isEmptyInside pass.
            m_ExampleTexture = new Texture2D(texture.width, texture.height);
            result.SetPixels(texture.GetPixels());
            m_ExampleTexture.SetPixels(texture.GetPixels());
            m_ExampleTexture.Apply();
            // Every opaque pixel paints its square neighbourhood into result, growing the shape by
            // m_Border pixels in all directions, diagonals included.
            for (int i = 0; i < texture.width; i++)
            {
                for (int j = 0; j < texture.height; j++)
                {
                    if (texture.GetPixel(i, j).a > 0)
                    {
                        DrawResult(i, j);
                    }
                }
            }
            texture.Apply();
            // Clearing the whole filled silhouette leaves only the band added by dilation,
            // m_Border pixels wide.
            if (isEmptyInside)
            {
                for (int i = 0; i < m_ExampleTexture.width; i++)
                {
                    for (int j = 0; j < m_ExampleTexture.height; j++)
                    {
                        if (m_ExampleTexture.GetPixel(i, j).a > 0)
                        {
                            ClearResultPixel(i, j);
                        }
                    }
                }
            }
            result.Apply();
        }

        private void ClearResultPixel(int x, int y)
        {
            result.SetPixel(x, y, Color.clear);
        }

        /// <summary>
        /// Paints m_Color into result over the square window of radius m_Border around (x,y),
        /// clamped to the canvas; m_Border 5 gives an 11 by 11 window. Only pixels transparent in
        /// both the canvas and result are written, so silhouette pixels and pixels already painted
        /// are left unchanged.
        /// </summary>
        private void DrawResult(int x, int y)
        {
            minX = x - m_Border;
            maxX = x + m_Border;
            minY = y - m_Border;
            maxY = y + m_Border;
            ChekMinMax();
            for (int i = minX; i <= maxX; i++)
            {
                for (int j = minY; j <= maxY; j++)
                {
                    if (texture.GetPixel(i, j).a == 0)
                    {
                        if (result.GetPixel(i, j).a == 0)
                        {
                            result.SetPixel(i, j, m_Color);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clamps the window in minX..maxY to the canvas. After Start rebuilds the canvas it has
        /// the same size as result, so the clamp holds for both textures.
        /// </summary>
        private void ChekMinMax()
        {
            if (minX < 0)
            {
                minX = 0;
            }
            if (maxX > texture.width - 1)
            {
                maxX = texture.width - 1;
            }
            if (minY < 0)
            {
                minY = 0;
            }
            if (maxY > texture.height - 1)
            {
                maxY = texture.height - 1;
            }
        }
        
        /// <summary>
        /// Fills isolated transparent pixels by running ChekPixel on each one.
        /// </summary>
        private void DeleteSinglePixel()
        {
            for (int i = 0; i < texture.width; i++)
            {
                for (int j = 0; j < texture.height; j++)
                {
                    if (texture.GetPixel(i, j).a == 0)
                    {
                        ChekPixel(i, j);
                    }
                }
            }
        }

        private void ChekPixel(int i, int j)
        {
            // Edge pixels lack a full set of neighbours and are skipped. Pixels change in place,
            // so one turned white counts as opaque for neighbours scanned after it.
            if (i == 0 || j == 0 || i == texture.width - 1 || j == texture.height - 1)
            {
                return;
            }
            if (texture.GetPixel(i + 1, j).a > 0)
            {
                if (texture.GetPixel(i - 1, j).a > 0)
                {
                    if (texture.GetPixel(i, j - 1).a > 0)
                    {
                        if (texture.GetPixel(i, j + 1).a > 0)
                        {
                            texture.SetPixel(i, j, Color.white);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Converts texel (_x,_y) of a per-triangle texture to a world position. First it finds the
        /// matching point in the sprite's unrotated bounds by proportion, then rotates it about O
        /// using the cos and sin saved by the GameObject overload of DrawResultTexture, which must
        /// run first.
        /// </summary>
        private Vector2 FindCoordinatePixel(int _x, int _y, int index)
        {
            Vector2 V;
            V = new Vector2();
            V.x = leftSprite + 1f*_x/ m_ArrayOfTexture[index].width*widthSprite;
            V.y = bottomSprite + 1f * _y / m_ArrayOfTexture[index].height * heightSprite;
            V.x -= O.x;
            V.y -= O.y;
            Vector2 VR = new Vector2(V.x * cos - V.y * sin, V.x * sin + V.y * cos);
            VR.x += O.x;
            VR.y += O.y;
            return VR;
        }

        /// <summary>
        /// Maps a world position into the canvas by its proportion across the renderer bounds,
        /// truncating with an int cast and clamping to the edges, then marks that pixel white.
        /// Example: position 1 across bounds 0..2 on a 200-wide canvas gives x 100.
        /// </summary>
        private void CoordinateToResultPixel(Vector2 position)
        {
            int x = (int)((position.x - left) / (right - left) * texture.width);
            int y = (int)((position.y - bottom) / (top - bottom) * texture.height);
            if (x < 0)
            {
                x = 0;
            }
            if (x > texture.width - 1)
            {
                x = texture.width - 1;
            }
            if (y < 0)
            {
                y = 0;
            }
            if (y > texture.height - 1)
            {
                y = texture.height - 1;
            }
            texture.SetPixel(x, y, Color.white);
        }

        /// <summary>
        /// Maps a local-space vertex to a canvas pixel by its proportion across the vertex box,
        /// rounding to the nearest pixel. The maximum vertex maps to texture.width and is clamped
        /// to width - 1. It uses the canvas size at call time, so in Start it targets the
        /// unbordered canvas.
        /// </summary>
        private Point GetCoordinateResultPixel(Vector2 position)
        {
            int x = Mathf.RoundToInt((position.x-minVertX) / (maxVertX - minVertX) * texture.width);
            int y = Mathf.RoundToInt((position.y-minVertY) / (maxVertY - minVertY) * texture.height);
            if (x < 0)
            {
                x = 0;
            }
            if (x > texture.width - 1)
            {
                x = texture.width - 1;
            }
            if (y < 0)
            {
                y = 0;
            }
            if (y > texture.height - 1)
            {
                y = texture.height - 1;
            }
            return new Point(x,y);
        }

        /// <summary>
        /// Converts a UV coordinate to a texel of m_MainTexture by rounding and clamping. For a
        /// 512-wide texture, u 0.5 gives 256 and u 1 gives 512, which is clamped to 511.
        /// </summary>
        private Point GetCoordinateMainPixel(Vector2 position)
        {
            int x = Mathf.RoundToInt(position.x * m_MainTexture.width);
            int y = Mathf.RoundToInt(position.y * m_MainTexture.height);
            if (x < 0)
            {
                x = 0;
            }
            if (x > m_MainTexture.width - 1)
            {
                x = m_MainTexture.width - 1;
            }
            if (y < 0)
            {
                y = 0;
            }
            if (y > m_MainTexture.height - 1)
            {
                y = m_MainTexture.height - 1;
            }
            return new Point(x, y);
        }

        /// <summary>
        /// Stamps one per-triangle texture into the canvas through its placed sprite. It saves the
        /// sprite's z rotation, zeroes it to read the true size and position, and stores these for
        /// FindCoordinatePixel. It then marks the canvas pixel under every texel with alpha above 0
        /// and restores the rotation.
        /// </summary>
        private void DrawResultTexture(GameObject spriteObject, int index)
        {
            SpriteRenderer sp = spriteObject.GetComponent<SpriteRenderer>();
            // These locals shadow the fields of the same names only inside this method;
            // CoordinateToResultPixel still reads the renderer bounds held in the fields. This
            // local angle is in degrees, unlike the field.
            float left = sp.bounds.min.x;
            float right = sp.bounds.max.x;
            float top = sp.bounds.max.y;
            float bottom = sp.bounds.min.y;
            float angle = sp.transform.localRotation.eulerAngles.z;
            // Renderer bounds are axis-aligned, so reading them while the sprite is rotated would
            // give an enlarged box.
            sp.transform.localRotation = Quaternion.Euler(Vector3.zero);
            widthSprite = sp.bounds.size.x;
            heightSprite = sp.bounds.size.y;
            leftSprite = sp.bounds.center.x - widthSprite / 2f;
            bottomSprite = sp.bounds.center.y - heightSprite / 2f;
            O = sp.transform.position;
            // Degrees to radians for the rotation applied in FindCoordinatePixel.
            cos = Mathf.Cos(angle * Mathf.PI / 180f);
            sin = Mathf.Sin(angle * Mathf.PI / 180f);
            for (int i = 0; i < m_ArrayOfTexture[index].width; i++)
            {
                for (int j = 0; j < m_ArrayOfTexture[index].height; j++)
                {
                    if (m_ArrayOfTexture[index].GetPixel(i, j).a > 0)
                    {
                        CoordinateToResultPixel(FindCoordinatePixel(i, j, index));
                    }
                }
            }
            Debug.Log("End");
            sp.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle));
            texture.Apply();
        }

        /// <summary>
        /// Puts spriteObject at triangle vertex 1, mapped from vertex bounds into renderer bounds. It is
        /// turned by the mesh edge angle minus textureAngle, which GetUV must set first.
        /// </summary>
        private void ChangePosition(GameObject spriteObject, int index)
        {
            float firstX = m_Mesh.vertices[m_Mesh.triangles[index1]].x;
            float firstY = m_Mesh.vertices[m_Mesh.triangles[index1]].y;
            float secondX = m_Mesh.vertices[m_Mesh.triangles[index2]].x;
            float secondY = m_Mesh.vertices[m_Mesh.triangles[index2]].y;
            float newX = firstX + 1;
            float newY = firstY;
            Vector2 edgeVector = new Vector2(secondX - firstX, secondY - firstY);
            Vector2 xAxis = new Vector2(1, 0);
            Debug.Log(edgeVector.x + " || " + edgeVector.y);
            float cosA = (edgeVector.x * xAxis.x + edgeVector.y * xAxis.y) / (Mathf.Sqrt(edgeVector.x * edgeVector.x + edgeVector.y * edgeVector.y) * Mathf.Sqrt(xAxis.x * xAxis.x + xAxis.y * xAxis.y));
            alfa = 57.29578f * Mathf.Acos(cosA);
            if (edgeVector.y < 0)
            {
                alfa = -alfa;
            }
            Debug.Log("Vert " + alfa);
            // Normalise the first vertex within the vertex box, then scale it into the renderer's
            // world bounds. A vertex at 0.25 of the box over bounds 2..6 lands at x 3.
            firstX = (firstX - minVertX) / (maxVertX - minVertX);
            firstY = (firstY - minVertY) / (maxVertY - minVertY);
            firstX = left + firstX * (right - left);
            firstY = bottom + firstY * (top - bottom);
            spriteObject.transform.position = new Vector2(firstX, firstY);
            // An edge lying at textureAngle in the sprite's texture ends up at the mesh edge angle
            // alfa.
            spriteObject.transform.rotation = Quaternion.Euler(new Vector3(0, 0, alfa - textureAngle));
        }

        /// <summary>
        /// Cuts the current triangle out of m_MainTexture into m_ArrayOfTexture[index], copying
        /// texels inside the triangle and clearing the rest of its box. It also records
        /// textureAngle and sets pivot to the first corner's place in the box, so a sprite from
        /// CreateSprite turns about that corner.
        /// </summary>
        private void GetUV(int index)
        {
            Vector2 edgeVector = new Vector2(m_Mesh.uv[m_Mesh.triangles[index2]].x - m_Mesh.uv[m_Mesh.triangles[index1]].x, m_Mesh.uv[m_Mesh.triangles[index2]].y - m_Mesh.uv[m_Mesh.triangles[index1]].y);
            Vector2 xAxis = new Vector2(1, 0);
            Debug.Log(edgeVector.x + " || " + edgeVector.y);
            float cosA = (edgeVector.x * xAxis.x + edgeVector.y * xAxis.y) / (Mathf.Sqrt(edgeVector.x * edgeVector.x + edgeVector.y * edgeVector.y) * Mathf.Sqrt(xAxis.x * xAxis.x + xAxis.y * xAxis.y));
            textureAngle = 57.29578f * Mathf.Acos(cosA);
            if (edgeVector.y < 0)
            {
                textureAngle = -textureAngle;
            }
            Debug.Log("Tex " + textureAngle);
            int x1 = Mathf.RoundToInt(m_Mesh.uv[m_Mesh.triangles[index1]].x * m_MainTexture.width);
            int x2 = Mathf.RoundToInt(m_Mesh.uv[m_Mesh.triangles[index2]].x * m_MainTexture.width);
            int x3 = Mathf.RoundToInt(m_Mesh.uv[m_Mesh.triangles[index3]].x * m_MainTexture.width);
            int y1 = Mathf.RoundToInt(m_Mesh.uv[m_Mesh.triangles[index1]].y * m_MainTexture.height);
            int y2 = Mathf.RoundToInt(m_Mesh.uv[m_Mesh.triangles[index2]].y * m_MainTexture.height);
            int y3 = Mathf.RoundToInt(m_Mesh.uv[m_Mesh.triangles[index3]].y * m_MainTexture.height);
            Point point1 = new Point(x1, y1);
            Point point2 = new Point(x2, y2);
            Point point3 = new Point(x3, y3);
            Line line1 = new Line(point1, point2, point3);
            Line line2 = new Line(point2, point3, point1);
            Line line3 = new Line(point3, point1, point2);
            int minX = Min(x1, x2, x3);
            int minY = Min(y1, y2, y3);
            int maxX = Max(x1, x2, x3);
            int maxY = Max(y1, y2, y3);
            // Example: corner 1 at (10,25) in a box from (10,5) to (30,25) gives pivot (0,1), the
            // top-left of the sprite.
            pivot = new Vector2((1f * x1 - minX) / (maxX - minX), (1f * y1 - minY) / (maxY - minY));
            Debug.Log(pivot);
            // The texture size equals the box size, matching the exclusive upper bounds of the
            // loop below.
            m_ArrayOfTexture[index] = new Texture2D(maxX - minX, maxY - minY);
            for (int i = minX; i < maxX; i++)
            {
                for (int j = minY; j < maxY; j++)
                {
                    if (line1.isGoodSide(i, j) && line2.isGoodSide(i, j) && line3.isGoodSide(i, j))
                    {
                        m_ArrayOfTexture[index].SetPixel(i - minX, j - minY, m_MainTexture.GetPixel(i, j));
                    }
                    else
                    {
                        m_ArrayOfTexture[index].SetPixel(i - minX, j - minY, Color.clear);
                    }
                }
            }
            // Uploads the written pixels so a sprite can display them.
            m_ArrayOfTexture[index].Apply();
        }

        /// <summary>
        /// Builds a sprite object for one per-triangle texture, with sortingOrder 10 + index so
        /// later triangles draw on top. It reads the pivot field, so GetUV must run for the same
        /// index just before.
        /// </summary>
        private GameObject CreateSprite(int index)
        {
            GameObject spriteObject = Instantiate(new GameObject(), Vector3.zero, Quaternion.identity);
            spriteObject.name = "Sprite_" + index;
            SpriteRenderer sp = spriteObject.AddComponent(typeof(SpriteRenderer)) as SpriteRenderer;
            sp.sortingOrder = 10 + index;
            sp.sprite = Sprite.Create(m_ArrayOfTexture[index], new Rect(0, 0, m_ArrayOfTexture[index].width, m_ArrayOfTexture[index].height), pivot);
            return spriteObject;
        }

        /// <summary>
        /// Returns the smallest argument; re-checking list[0] does not change the result. A call
        /// with no arguments throws IndexOutOfRangeException.
        /// </summary>
        int Min(params int[] list)
        {
            int ret = list[0];
            for (int i = 0; i < list.Length; i++)
            {
                if (list[i] < ret)
                {
                    ret = list[i];
                }
            }
            return ret;
        }
        /// <summary>
        /// Float version of the int Min above, with the same empty-call behaviour.
        /// </summary>
        float Min(params float[] list)
        {
            float ret = list[0];
            for (int i = 0; i < list.Length; i++)
            {
                if (list[i] < ret)
                {
                    ret = list[i];
                }
            }
            return ret;
        }
        /// <summary>
        /// Returns the largest argument; a call with no arguments throws IndexOutOfRangeException.
        /// </summary>
        int Max(params int[] list)
        {
            int ret = list[0];
            for (int i = 0; i < list.Length; i++)
            {
                if (list[i] > ret)
                {
                    ret = list[i];
                }
            }
            return ret;
        }
        /// <summary>
        /// Float version of the int Max above.
        /// </summary>
        float Max(params float[] list)
        {
            float ret = list[0];
            for (int i = 0; i < list.Length; i++)
            {
                if (list[i] > ret)
                {
                    ret = list[i];
                }
            }
            return ret;
        }

    }
}
