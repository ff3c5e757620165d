/*
 * Builds a glow or outline around an object that can fade in and out, and Start takes it from one
 * of three sources: a ready sprite in m_Result, a mesh whose material copies get the
 * Custom/Outline shader, or a prototype sprite whose pixels are turned into a padded outline
 * texture. Each source leaves the new renderer fully transparent, so nothing shows until
 * DoMeshColor or DoSpriteColor tweens its color back and forth. The pixel helpers share the
 * textures and the minX, minY, maxX and maxY fields. A caller sets the four bounds, ChekMinMax
 * clamps them, and only then does a loop read them.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

namespace Effects
{
    public class BackLighting : MonoBehaviour
    {
        /// <summary>
        /// When true, every pixel that is opaque in the prototype is cleared from the result, so
        /// only the ring around the shape is left.
        /// </summary>
        [SerializeField]
        private bool isEmptyInside;
        /// <summary>
        /// Outline thickness in pixels. It pads the texture on each side, sets the radius of each
        /// stamped square and is passed to the shader as _Outline. The flood fill starts at (0, 0),
        /// which is padding only while this is at least 1.
        /// </summary>
        [SerializeField]
        private int m_Border = 3;
        [SerializeField]
        private Color m_Color;
        [SerializeField]
        private MeshRenderer m_MeshRendererPrototype;
        private MeshRenderer m_MeshRenderer;
        private MeshFilter m_MeshFilterPrototype;
        private MeshFilter m_MeshFilter;
        [SerializeField]
        private SpriteRenderer m_SpriteRendererPrototype;
        [SerializeField]
        private Sprite m_Result;
        private Spine.Unity.SkeletonAnimation m_SkeletonAnimation;
        private Mesh m_Mesh;
        private SpriteRenderer m_SpriteRenderer;
        private Texture2D texture;
        private Texture2D m_ExampleTexture;
        private Texture2D result;
        private int minX;
        private int minY;
        private int maxX;
        private int maxY;
        /// <summary>
        /// Run length that the side checks expect. With 1, each check looks at a single neighbor
        /// pixel.
        /// </summary>
        private int size = 1;
        /// <summary>
        /// Only the first assigned source is used, in this order. With none assigned, no renderer
        /// is added.
        /// </summary>
        private void Start()
        {
            if (m_Result != null)
            {
                DoResult();
            }
            else if (m_MeshRendererPrototype != null)
            {
                GenerateFromMeshRenderer();
            }
            else if (m_SpriteRendererPrototype != null)
            {
                GenerateFromSpriteRenderer();
            }
        }
        /// <summary>
        /// The stored sprite is shown as it is and starts transparent. m_SpriteRendererPrototype
        /// must also be assigned, because its sorting order is copied.
        /// </summary>
        private void DoResult()
        {
            if (m_SpriteRenderer == null)
            {
                m_SpriteRenderer = gameObject.AddComponent<SpriteRenderer>();
            }
            m_SpriteRenderer.sortingOrder = m_SpriteRendererPrototype.sortingOrder;
            m_SpriteRenderer.sprite = m_Result;
            m_SpriteRenderer.color = Color.clear;
        }
        /// <summary>
        /// Puts a copy of the prototype's mesh and materials on this object. Each material then
        /// gets the outline shader, with m_Color as _Color and m_Border as _Outline.
        /// </summary>
        private void GenerateFromMeshRenderer()
        {
            // This field is not serialized, so it is null on the first call and the MeshFilter
            // comes from the prototype's object.
            if (m_MeshFilterPrototype == null)
            {
                m_MeshFilterPrototype = m_MeshRendererPrototype.GetComponent<MeshFilter>();
            }
            m_MeshRenderer = gameObject.AddComponent<MeshRenderer>();
            m_MeshFilter = gameObject.AddComponent<MeshFilter>();
            m_MeshFilter.mesh = m_MeshFilterPrototype.mesh;
            m_MeshRenderer.materials = m_MeshRendererPrototype.materials;
            // The materials getter returns this renderer's own material instances, so the shader
            // change does not alter the prototype's look.
            foreach (var material in m_MeshRenderer.materials)
            {
                material.shader = Shader.Find("Custom/Outline");
                material.SetColor("_Color", m_Color);
                material.SetFloat("_Outline", m_Border);
            }
        }
        /// <summary>
        /// Each tween's OnComplete calls this method again with the direction flipped, so one call
        /// keeps pulsing until the tweens are killed. Each call first kills the materials' running
        /// tweens, so the first tween to finish starts the next round for all of them and one
        /// tween a material runs.
        /// </summary>
        public void DoMeshColor(bool direction, float time)
        {
            foreach (var material in m_MeshRenderer.materials)
            {
                DOTween.Kill(material);
                // true fades toward m_Color and false toward transparent, which is the opposite of
                // DoSpriteColor's flag.
                if (direction)
                {
                    material.DOColor(m_Color, time).OnComplete(() =>
                    {
                        DoMeshColor(!direction, time);
                    });
                }
                else
                {
                    material.DOColor(Color.clear, time).OnComplete(() =>
                    {
                        DoMeshColor(!direction, time);
                    });
                }
                
            }
        }
        /// <summary>
        /// The prototype texture must be readable, since its pixels are read back on the CPU.
        /// </summary>
        private void GenerateFromSpriteRenderer()
        {
            if (m_SpriteRenderer == null)
            {
                m_SpriteRenderer = gameObject.AddComponent<SpriteRenderer>();
            }
            m_SpriteRenderer.sortingOrder = m_SpriteRendererPrototype.sortingOrder;
            // The whole texture behind the sprite is copied, not only the sprite's rect, so all
            // sizes below follow the texture.
            m_ExampleTexture = new Texture2D(m_SpriteRendererPrototype.sprite.texture.width,m_SpriteRendererPrototype.sprite.texture.height);
            m_ExampleTexture.SetPixels(m_SpriteRendererPrototype.sprite.texture.GetPixels());
            m_ExampleTexture.Apply();
            // The padding leaves room for the outline. For example, a 100 x 50 texture with
            // m_Border 3 becomes 106 x 56, which is cleared and then gets the shape in m_Color at
            // offset (3, 3).
            texture = new Texture2D(m_SpriteRendererPrototype.sprite.texture.width + 2 * m_Border, m_SpriteRendererPrototype.sprite.texture.height + 2 * m_Border);
            for (int i = 0; i < texture.width; i++)
            {
                for (int j = 0; j < texture.height; j++)
                {
                    texture.SetPixel(i, j, Color.clear);
                }
            }
            for (int i = 0; i < m_ExampleTexture.width; i++)
            {
                for (int j = 0; j < m_ExampleTexture.height; j++)
                {
                    if (m_ExampleTexture.GetPixel(i,j).a > 0)
                    {
                        texture.SetPixel(i + m_Border, j + m_Border, m_Color);
                    }
                }
            }
            texture.Apply();
            // result keeps the bare silhouette. From here on, texture is reworked into a mask with
            // its holes filled and is only read.
            result = new Texture2D(texture.width, texture.height);
            result.SetPixels(texture.GetPixels());
            // The marker is opaque and always differs from m_Color. Filled pixels therefore stop
            // the fill from coming back to them, and they can later be told apart from shape
            // pixels.
            Color fillMarker;
            if (m_Color == Color.black)
            {
                fillMarker = Color.white;
            }
            else
            {
                fillMarker = Color.black;
            }
            // Breadth-first flood fill over clear pixels, starting at the corner and checking four
            // neighbors each step. A pixel is marked when it is queued, so no pixel is queued
            // twice.
            List<Point> notCheked = new List<Point>();
            Point currentPoint = new Point(0,0);
            notCheked.Add(currentPoint);
            texture.SetPixel(0, 0, fillMarker);
            while(notCheked.Count > 0)
            {
                currentPoint = notCheked[0];
                if (currentPoint.x - 1 >= 0)
                {
                    if (texture.GetPixel(currentPoint.x - 1, currentPoint.y).a == 0)
                    {
                        texture.SetPixel(currentPoint.x - 1, currentPoint.y, fillMarker);
                        notCheked.Add(new Point(currentPoint.x - 1, currentPoint.y));
                    }
                }
                if (currentPoint.x + 1 < texture.width)
                {
                    if (texture.GetPixel(currentPoint.x+1, currentPoint.y).a == 0)
                    {
                        texture.SetPixel(currentPoint.x+1, currentPoint.y, fillMarker);
                        notCheked.Add(new Point(currentPoint.x + 1, currentPoint.y));
                    }
                }
                if (currentPoint.y - 1 >= 0)
                {
                    if (texture.GetPixel(currentPoint.x, currentPoint.y - 1).a == 0)
                    {
                        texture.SetPixel(currentPoint.x, currentPoint.y - 1, fillMarker);
                        notCheked.Add(new Point(currentPoint.x, currentPoint.y - 1));
                    }
                }
                if (currentPoint.y + 1 < texture.height)
                {
                    if (texture.GetPixel(currentPoint.x, currentPoint.y + 1).a == 0)
                    {
                        texture.SetPixel(currentPoint.x, currentPoint.y + 1, fillMarker);
                        notCheked.Add(new Point(currentPoint.x, currentPoint.y + 1));
                    }
                }
                notCheked.RemoveAt(0);
            }
            // Clear pixels that the fill never reached are holes enclosed by the shape, and they
            // become m_Color. Marked pixels were outside and go back to clear.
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
                        if (texture.GetPixel(i, j) == fillMarker)
                        {
                            texture.SetPixel(i, j, Color.clear);
                        }
                    }
                }
            }
            // Every silhouette pixel stamps m_Color onto clear pixels around it in result: the
            // square spans m_Border pixels on each side of it.
            for (int i = 0; i < texture.width; i++)
            {
                for (int j = 0; j < texture.height; j++)
                {
                    // texture now has its holes filled, so DrawResult paints only outside the
                    // outer edge and the shape's holes stay clear in result.
                    if (texture.GetPixel(i,j).a > 0)
                    {
                        DrawResult(i, j);
                    }
                }
            }
            // Clears each prototype-opaque pixel at its padded position in result, so only the
            // outer ring remains.
            if (isEmptyInside)
            {
                for (int i = 0; i < m_ExampleTexture.width; i++)
                {
                    for (int j = 0; j < m_ExampleTexture.height; j++)
                    {
                        if (m_ExampleTexture.GetPixel(i, j).a > 0)
                        {
                            ClearResultPixel(i + m_Border, j + m_Border);
                        }
                    }
                }
            }
            result.Apply();
            // The prototype's pivot, moved by the padding, and its pixels per unit keep the padded
            // sprite over the prototype.
            Sprite prototype = m_SpriteRendererPrototype.sprite;
            // Example: a pivot of (50, 25) on a 100 x 50 texture with m_Border 3 gives (53/106,
            // 28/56), which is (0.5, 0.5).
            m_SpriteRenderer.sprite = Sprite.Create(result, new Rect(0, 0, result.width, result.height), new Vector2((prototype.pivot.x + m_Border) / result.width, (prototype.pivot.y + m_Border) / result.height), prototype.pixelsPerUnit);
            // Stays invisible until DoSpriteColor fades it in.
            m_SpriteRenderer.color = Color.clear;
        }
        /// <summary>
        /// Textures created at runtime hold native memory until they are destroyed, so the three
        /// made in GenerateFromSpriteRenderer are released together with the component.
        /// </summary>
        private void OnDestroy()
        {
            Destroy(m_ExampleTexture);
            Destroy(texture);
            Destroy(result);
        }
        /// <summary>
        /// Switches between transparent white (true) and m_Color (false), and each finished tween
        /// starts the next one with the flag flipped. No running tween is killed here, so each call
        /// starts another chain.
        /// </summary>
        public void DoSpriteColor(bool direction, float time)
        {
            if (direction)
            {
                m_SpriteRenderer.DOColor(new Color(1f,1f,1f,0f), time).OnComplete(() =>
                {
                    DoSpriteColor(!direction, time);
                });
            }
            else
            {
                m_SpriteRenderer.DOColor(m_Color, time).OnComplete(() =>
                {
                    DoSpriteColor(!direction, time);
                });
            }
        }
        private void ClearResultPixel(int x, int y)
        {
            result.SetPixel(x, y, Color.clear);
        }
        /// <summary>
        /// Paints m_Color into the square of radius m_Border around (x, y), clamped to the texture,
        /// but only where the filled mask is clear and result is still clear. For x = 1 and
        /// m_Border 3, columns -2 to 4 clamp to 0 to 4, both ends included.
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
                    if (texture.GetPixel(i,j).a == 0)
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
        /// Returns true when any side of (i, j) has fewer than size opaque pixels in a row in
        /// m_ExampleTexture. Sides are tried left, right, top and bottom, and the first true result
        /// returns at once.
        /// </summary>
        private bool ChekPixel(int i,int j)
        {
            if (ChekLeftSide(i,j))
            {
                return true;
            }
            if (ChekRightSide(i, j))
            {
                return true;
            }
            if (ChekTopSide(i, j))
            {
                return true;
            }
            if (ChekBottomSide(i, j))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// With size 1 the window is [x - 1, x), so only the left neighbor is counted, and the side
        /// is open (true) unless that pixel is opaque. At x = 0 the window clamps to empty and the
        /// count is 0, so the image edge counts as open.
        /// </summary>
        private bool ChekLeftSide(int x, int y)
        {
            minX = x - size;
            maxX = x;
            minY = y;
            maxY = y;
            ChekMinMax();
            if (CalculateHorizontalCount() == size)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// The window starts just right of x and the count stops before maxX, so with size 1 only
        /// pixel x + 1 is counted.
        /// </summary>
        private bool ChekRightSide(int x, int y)
        {
            minX = x + 1;
            maxX = x + size + 1;
            minY = y;
            maxY = y;
            ChekMinMax();
            if (CalculateHorizontalCount() == size)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Same as the left check, but down the column: with size 1 only pixel y - 1 is counted.
        /// </summary>
        private bool ChekBottomSide(int x, int y)
        {
            minX = x;
            maxX = x;
            minY = y - size;
            maxY = y;
            ChekMinMax();
            if (CalculateVerticalCount() == size)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// With size 1 only pixel y + 1 is counted, because the loop stops before maxY.
        /// </summary>
        private bool ChekTopSide(int x, int y)
        {
            minX = x;
            maxX = x;
            minY = y + 1;
            maxY = y + size + 1;
            ChekMinMax();
            if (CalculateVerticalCount() == size)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Clamps to width-1 and height-1. The count loops use i &lt; max, so they never visit the
        /// last row and column; DrawResult's loops include it.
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
        /// Counts the opaque pixels of m_ExampleTexture in column minX, going up from minY and
        /// stopping before maxY. The count ends at the first transparent pixel, so the result is
        /// the length of the opaque run from the bottom of the window.
        /// </summary>
        private int CalculateVerticalCount()
        {
            int count = 0;
            for (int i = minY; i < maxY; i++)
            {
                if (m_ExampleTexture.GetPixel(minX, i).a > 0)
                {
                    count++;
                }
                else
                {
                    return count;
                }
            }
            return count;
        }
        /// <summary>
        /// Counts along row minY from minX and stops before maxX. The count ends at the first
        /// transparent pixel, so it returns the length of the opaque run from the left.
        /// </summary>
        private int CalculateHorizontalCount()
        {
            int count = 0;
            for (int i = minX; i < maxX; i++)
            {
                if (m_ExampleTexture.GetPixel(i, minY).a > 0)
                {
                    count++;
                }
                else
                {
                    return count;
                }
            }
            return count;
        }
    }
}
