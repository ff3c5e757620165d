/*
 * Handles a rice grain sprite whose visible pixels are painted into a texture owned by each
 * instance, and which spins, orbits and recolours while it is mixed. Start copies the sprite
 * texture into a new writable Texture2D and builds a sprite on it. It then clears every pixel and
 * records the grain's world rectangle and its corners rotated by the object's z angle about its
 * position O. Painting reveals pixels within a radius of a world point where the source sprite has
 * alpha, using FindCoordinatePixel to place each pixel in the world. StartMove or Move fades the
 * main sprite out and the "White" child towards brown while Update spins the object. Init clears
 * the paint and restores the start transform and colours.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

namespace Roles
{
    public class RiceItem : MonoBehaviour
    {
        /// <summary>
        /// While true, Update adds to the z rotation every frame; Move, StartMove and each
        /// orbit-tween completion set it, while StopMove and the start of an orbit tween clear it.
        /// </summary>
        private bool isMove;
        /// <summary>
        /// Proximity to this transform triggers the orbit step in Update; it is set by
        /// Init(Transform), so it must be assigned before isMove becomes true.
        /// </summary>
        private Transform target;
        private float value;
        private SpriteRenderer m_White;
        private SpriteRenderer m_SpriteRenderer;
        /// <summary>
        /// Writable copy that backs the displayed sprite; Painting writes into it and Init clears
        /// it.
        /// </summary>
        private Texture2D texture;
        /// <summary>
        /// World-space axis-aligned rectangle of the sprite, measured in Start while its rotation
        /// is zeroed.
        /// </summary>
        private float left,right,bottom,top,width,height;
        private float a1, a2, a3, a4, b1, b2, b3, b4,ZRotatioan;
        /// <summary>
        /// A..D are the unrotated corners (bottom-left, top-left, top-right, bottom-right); _A.._D
        /// are the same corners rotated by ZRotatioan about O and returned to world space.
        /// </summary>
        private Vector2 A, B, C, D,_A,_B,_C,_D,O;
        /// <summary>
        /// Degrees turned per orbit step in Update; a negative value turns clockwise about
        /// position.
        /// </summary>
        private float angle = -20;
        /// <summary>
        /// Degrees added to the z rotation each frame while isMove, so the spin rate depends on the
        /// frame rate.
        /// </summary>
        private float speed = 0.2f;
        private Vector2 position = new Vector2(-1.59f, 3.39f);
        /// <summary>
        /// True when ZRotatioan is within 0.01 of a right angle; the rotated rectangle is then
        /// still axis-aligned, so Paint can test against left, right, top and bottom.
        /// </summary>
        private bool isGoodRotation;
        /// <summary>
        /// Cached in Start for ZRotatioan and reused by FindCoordinatePixel; Update declares locals
        /// with the same names for its own angle.
        /// </summary>
        private float cos, sin;
        /// <summary>
        /// Original sprite texture; Painting reads its alpha as the grain's shape, and GetPixel
        /// needs the texture to be readable.
        /// </summary>
        private Texture2D m_ExampleTexture;
        private Sprite m_ExampleSprite;
        private Vector2 size;
        private Vector3 rotation;
        private float time;
        private Color brown = new Color(249 / 255f, 225 / 255f, 162 / 255f, 1);
        private Color _color;
        /// <summary>
        /// Pixel loop bounds for Painting, set to cover the whole texture on each call.
        /// </summary>
        private int startX, startY, finishX, finishY;
        private Color color;
        private Vector3 m_StartPosition;
        private Quaternion m_StartRotation;
        private Color m_StartColor;
        private Color m_WhiteColor;

        private void InitBorder()
        {
            isGoodRotation = true;
        }

        /// <summary>
        /// Clears every pixel, uploads the change with Apply, then restores position, rotation and
        /// both colours. Start must have run first, because it assigns the texture and renderers.
        /// </summary>
        public void Init()
        {
            for (int x = 0; x < texture.width; x++)
            {
                for (int y = 0; y < texture.height; y++)
                {
                    texture.SetPixel(x, y, Color.clear);
                }
            }
            texture.Apply();
            gameObject.transform.position = m_StartPosition;
            gameObject.transform.rotation = m_StartRotation;
            m_SpriteRenderer.color = m_StartColor;
            m_White.color = m_WhiteColor;
        }

        private void Start()
        {
            m_StartPosition = transform.position;
            m_StartRotation = transform.rotation;
            m_SpriteRenderer = gameObject.GetComponent<SpriteRenderer>();
            m_ExampleSprite = gameObject.GetComponent<SpriteRenderer>().sprite;
            m_White = gameObject.transform.Find("White").GetComponent<SpriteRenderer>();
            m_ExampleTexture = m_ExampleSprite.texture;
            m_StartColor = m_SpriteRenderer.color;
            m_WhiteColor = m_White.color;
            // The sprite is rebuilt on the new texture with a rect over the full texture and a
            // centre pivot.
            Texture2D sourceTexture = m_SpriteRenderer.sprite.texture;
            texture = new Texture2D(sourceTexture.width, sourceTexture.height);

            texture.SetPixels(sourceTexture.GetPixels());
            size = new Vector2(sourceTexture.width, sourceTexture.height);
            m_SpriteRenderer.sprite = Sprite.Create(texture, new Rect(Vector2.zero, new Vector2(size.x, size.y)), new Vector2(0.5f, 0.5f));
            // The rotation is saved and zeroed so the bounds below describe the unrotated
            // rectangle; it is put back at the end of Start.
            ZRotatioan = transform.localRotation.eulerAngles.z;
            transform.localRotation = Quaternion.Euler(Vector3.zero);
            // Only the local and parent scales enter the size. For example, a sprite 2 units wide
            // with local scale 0.5 under a parent of scale 2 gives a width of 2.
            if (transform.parent != null)
            {
                width = m_SpriteRenderer.sprite.bounds.size.x * transform.localScale.x * transform.parent.localScale.x;
                height = m_SpriteRenderer.sprite.bounds.size.y * transform.localScale.y * transform.parent.localScale.y;
            }
            else
            {
                width = m_SpriteRenderer.sprite.bounds.size.x * transform.localScale.x;
                height = m_SpriteRenderer.sprite.bounds.size.y * transform.localScale.y;
            }
            // Overwrites the copied pixels with transparent ones, so the grain starts invisible
            // and only Painting reveals it.
            for (int x = 0; x < sourceTexture.width; x++)
            {
                for (int y = 0; y < sourceTexture.height; y++)
                {
                    texture.SetPixel(x, y, Color.clear);
                }
            }
            texture.Apply();
            // Renderer bounds are read while the rotation is zero, so their centre plus or minus
            // half the size gives the unrotated edges.
            left = m_SpriteRenderer.bounds.center.x - width / 2;
            right = m_SpriteRenderer.bounds.center.x + width / 2;
            top = m_SpriteRenderer.bounds.center.y + height / 2;
            bottom = m_SpriteRenderer.bounds.center.y - height / 2;
            A = new Vector2(left, bottom);
            B = new Vector2(left, top);
            C = new Vector2(right, top);
            D = new Vector2(right, bottom);

            // O is the centre for every corner and pixel rotation in this class.
            O = gameObject.transform.position;

            // The rotation formulas below need radians, so ZRotatioan is converted from degrees.
            cos = Mathf.Cos(ZRotatioan * Mathf.PI / 180);
            sin = Mathf.Sin(ZRotatioan * Mathf.PI / 180);

            CorrectStartPosition();

            if (Mathf.Abs(ZRotatioan - 90) <= 0.010f || Mathf.Abs(ZRotatioan + 270) <= 0.010f)
            {
                // Each right-angle branch rotates a reordered corner so that _A stays bottom-left.
                // At 90 degrees, the top-left corner (-w/2, h/2) maps to (-h/2, -w/2), which is
                // the bottom-left of the turned rectangle.
                _A = new Vector2((B.x * cos - B.y * sin), (B.x * sin + B.y * cos));
                _B = new Vector2((C.x * cos - C.y * sin), (C.x * sin + C.y * cos));
                _C = new Vector2((D.x * cos - D.y * sin), (D.x * sin + D.y * cos));
                _D = new Vector2((A.x * cos - A.y * sin), (A.x * sin + A.y * cos));
                InitBorder();
            }
            else if (Mathf.Abs(ZRotatioan - 180) <= 0.010f || Mathf.Abs(ZRotatioan + 180) <= 0.010f)
            {
                _A = new Vector2((C.x * cos - C.y * sin), (C.x * sin + C.y * cos));
                _B = new Vector2((D.x * cos - D.y * sin), (D.x * sin + D.y * cos));
                _C = new Vector2((A.x * cos - A.y * sin), (A.x * sin + A.y * cos));
                _D = new Vector2((B.x * cos - B.y * sin), (B.x * sin + B.y * cos));
                InitBorder();
            }
            else if (Mathf.Abs(ZRotatioan - 270) <= 0.010f || Mathf.Abs(ZRotatioan + 90) <= 0.010f)
            {
                _A = new Vector2((D.x * cos - D.y * sin), (D.x * sin + D.y * cos));
                _B = new Vector2((A.x * cos - A.y * sin), (A.x * sin + A.y * cos));
                _C = new Vector2((B.x * cos - B.y * sin), (B.x * sin + B.y * cos));
                _D = new Vector2((C.x * cos - C.y * sin), (C.x * sin + C.y * cos));
                InitBorder();
            }
            else if (Mathf.Abs(ZRotatioan - 360) <= 0.010f || Mathf.Abs(ZRotatioan) <= 0.010f || Mathf.Abs(ZRotatioan + 360) <= 0.010f)
            {
                _A = new Vector2((A.x * cos - A.y * sin), (A.x * sin + A.y * cos));
                _B = new Vector2((B.x * cos - B.y * sin), (B.x * sin + B.y * cos));
                _C = new Vector2((C.x * cos - C.y * sin), (C.x * sin + C.y * cos));
                _D = new Vector2((D.x * cos - D.y * sin), (D.x * sin + D.y * cos));
                InitBorder();
            }
            else
            {
                // At any other angle the corners are rotated in their own order, and Paint uses
                // the line test instead of the rectangle.
                isGoodRotation = false;
                _A = new Vector2((A.x * cos - A.y * sin), (A.x * sin + A.y * cos));
                _B = new Vector2((B.x * cos - B.y * sin), (B.x * sin + B.y * cos));
                _C = new Vector2((C.x * cos - C.y * sin), (C.x * sin + C.y * cos));
                _D = new Vector2((D.x * cos - D.y * sin), (D.x * sin + D.y * cos));
            }

            CorrectEndPosition();

            transform.localRotation = Quaternion.Euler(new Vector3(0, 0, ZRotatioan));
        }

        /// <summary>
        /// Corners are made relative to O so that the rotation formula turns them about O instead
        /// of the world origin.
        /// </summary>
        private void CorrectStartPosition()
        {
            A.x -= O.x;
            A.y -= O.y;

            B.x -= O.x;
            B.y -= O.y;

            C.x -= O.x;
            C.y -= O.y;

            D.x -= O.x;
            D.y -= O.y;
        }

        private void CorrectEndPosition()
        {
            _A.x += O.x;
            _A.y += O.y;

            _B.x += O.x;
            _B.y += O.y;

            _C.x += O.x;
            _C.y += O.y;

            _D.x += O.x;
            _D.y += O.y;
        }

        /// <summary>
        /// Left, Right, Top and Bottom each return the point with the extreme coordinate; the first
        /// index wins a tie, and an empty list throws on points[0].
        /// </summary>
        private Vector2 Left(List<Vector2> points)
        {
            float minX = points[0].x;
            int id = 0;
            for (int i = 0; i < points.Count; i++)
            {
                if (points[i].x < minX)
                {
                    minX = points[i].x;
                    id = i;
                }
            }
            return points[id];
        }

        private Vector2 Right(List<Vector2> points)
        {
            float maxX = points[0].x;
            int id = 0;
            for (int i = 0; i < points.Count; i++)
            {
                if (points[i].x > maxX)
                {
                    maxX = points[i].x;
                    id = i;
                }
            }
            return points[id];
        }

        private Vector2 Top(List<Vector2> points)
        {
            float maxY = points[0].y;
            int id = 0;
            for (int i = 0; i < points.Count; i++)
            {
                if (points[i].y > maxY)
                {
                    maxY = points[i].y;
                    id = i;
                }
            }
            return points[id];
        }

        private Vector2 Bottom(List<Vector2> points)
        {
            float minY = points[0].y;
            int id = 0;
            for (int i = 0; i < points.Count; i++)
            {
                if (points[i].y < minY)
                {
                    minY = points[i].y;
                    id = i;
                }
            }
            return points[id];
        }

        /// <summary>
        /// Spreads pixel indices linearly across the unrotated rectangle, then rotates the result
        /// about O. For example, with a 100-pixel texture, width 2 and left -1, x = 50 maps to 0
        /// before rotation; index width-1 stops one pixel short of the right edge.
        /// </summary>
        Vector2 FindCoordinatePixel(int _x, int _y)
        {
            Vector2 _p = new Vector2();
            _p.x = left + ((float)_x / texture.width) * width;
            _p.y = bottom + ((float)_y / texture.height) * height;


            _p.x -= O.x;
            _p.y -= O.y;

            Vector2 p = new Vector2((_p.x * cos - _p.y * sin), (_p.x * sin + _p.y * cos));

            p.x += O.x;
            p.y += O.y;

            return p;
        }

        /// <summary>
        /// While isMove is true, the object spins. Within 0.5 units of target it starts a 2 s tween
        /// that turns its position by angle about the pivot, pausing the spin until the tween
        /// completes. For example, with the default pivot, an object at (0, 3.39) heads for about
        /// (-0.096, 2.846).
        /// </summary>
        private void Update()
        {
            if (isMove)
            {
                // The x and y of rotation are never assigned, so Quaternion.Euler resets those
                // axes to 0 on every frame.
                rotation.z = transform.rotation.eulerAngles.z + speed;
                transform.rotation = Quaternion.Euler(rotation);
                if (Vector2.Distance(transform.position, target.position) < 0.5f)
                {
                    float x = transform.position.x - position.x;
                    float y = transform.position.y - position.y;

                    float cos = Mathf.Cos(angle * Mathf.PI / 180);
                    float sin = Mathf.Sin(angle * Mathf.PI / 180);

                    transform.DOMove(new Vector2(position.x + (x * cos - y * sin), position.y + (x * sin + y * cos)), 2).OnComplete(()=> 
                    {
                        isMove = true;
                    }).SetId(RolesController.Instance.GetID());

                    // This stops the branch from starting another orbit tween while one runs; the
                    // tween completion sets it back.
                    isMove = false;
                }
                else
                {
                    // Kills tweens whose target is this transform.
                    transform.DOKill();
                }
            }
        }

        /// <summary>
        /// Raises alpha by 0.02 for every pixel that is partly visible; fully clear and fully
        /// opaque pixels are left alone. For example, 0.5 becomes 0.52.
        /// </summary>
        void Repaint()
        {
            for (int x = 0; x < texture.width; x++)
            {
                for (int y = 0; y < texture.height; y++)
                {
                    color = texture.GetPixel(x, y);
                    if (color.a > 0)
                    {
                        _color = texture.GetPixel(x, y);
                        if (_color.a < 1)
                        {
                            color.a = _color.a + 0.02f;
                            texture.SetPixel(x, y, color);
                        }
                    }
                }
            }
            texture.Apply();
        }

        /// <summary>
        /// The pivot is replaced only for 4:3; any other ratio leaves the current value in place.
        /// </summary>
        public void Init(Transform _target)
        {
            target = _target;

            // The Standart (4:3) aspect ratio uses its own orbit pivot. Every other ratio keeps the
            // default.
            if (DataScript.Instance.GetResolution() == DataScript.Resolutions._4x3) position = new Vector2(-0.539f, 3.42f);
        }

        /// <summary>
        /// nowColor sets the blend. At 0.5 the main sprite's alpha is 0.5 and White becomes about
        /// (0.988, 0.941, 0.818), halfway from white to brown.
        /// </summary>
        public void Move(float nowColor)
        {
            if (!isMove) isMove = true;
            m_SpriteRenderer.color = new Color(1, 1, 1, 1 - nowColor);
            m_White.color = new Color(1 - (1 - brown.r) * nowColor, 1 - (1 - brown.g) * nowColor, 1 - (1 - brown.b) * nowColor, 1);
        }


        /// <summary>
        /// Tap-mode mixing: the change Move makes from 0 to 1, played over time seconds while the
        /// grain drifts around the pivot near _target.
        /// </summary>
        public void StartMove(Transform _target, float time)
        {
            // target and the pivot are set before isMove, because Update reads target as soon as
            // spinning starts.
            Init(_target);
            this.time = time;
            isMove = true;
            m_SpriteRenderer.DOColor(new Color(1, 1, 1, 0), time).SetId(RolesController.Instance.GetID());
            m_White.DOColor(brown, time).SetId(RolesController.Instance.GetID());
        }

        /// <summary>
        /// DOKill on the transform stops position tweens but not StartMove's colour tweens, which
        /// target the renderers and keep running.
        /// </summary>
        public void StopMove()
        {
            transform.DOKill();
            isMove = false;
        }

        /// <summary>
        /// Skips the work unless the centre lies inside the rectangle or some edge pixel lies
        /// within radius. It then visits every pixel, and for those inside the circle whose source
        /// alpha is above 0 it writes the source colour with an accumulated alpha.
        /// </summary>
        public void Painting(Vector2 center, float radius)
        {
            bool isPaint = false;

            // This rectangle test ignores rotation; the edge scans below go through
            // FindCoordinatePixel, which applies it.
            if (center.x > left && center.x < right && center.y < top && center.y > bottom)
            {
                isPaint = true;
            }
            if (!isPaint)
            {
                for (int x = 0; x < texture.width; x++)
                {
                    if (Vector2.Distance(FindCoordinatePixel(x, 0), center) <= radius)
                    {
                        isPaint = true;
                        break;
                    }
                    else if (Vector2.Distance(FindCoordinatePixel(x, texture.height - 1), center) <= radius)
                    {
                        isPaint = true;
                        break;
                    }
                }
            }
            if (!isPaint)
            {
                for (int y = 0; y < texture.height; y++)
                {
                    if (Vector2.Distance(FindCoordinatePixel(0, y), center) <= radius)
                    {
                        isPaint = true;
                        break;
                    }
                    else if (Vector2.Distance(FindCoordinatePixel(texture.width - 1, y), center) <= radius)
                    {
                        isPaint = true;
                        break;
                    }
                }
            }

            if (isPaint)
            {
                startX = 0;
                startY = 0;
                finishX = texture.width;
                finishY = texture.height;

                if (startX < 0) startX = 0;
                if (startY < 0) startY = 0;

                if (finishX > texture.width) finishX = texture.width - 1;
                if (finishY > texture.height) finishY = texture.height - 1;

                Color _color;
                for (int x = startX; x < finishX; x++)
                {
                    for (int y = startY; y < finishY; y++)
                    {
                        Vector2 pixel = FindCoordinatePixel(x, y);
                        // Comparing squared distances avoids a square root for every pixel; only
                        // pixels inside the circle pay for Vector2.Distance.
                        if ((pixel.x - center.x) * (pixel.x - center.x) + (pixel.y - center.y) * (pixel.y - center.y) <= radius * radius)
                        {
                            _color = m_ExampleTexture.GetPixel(x, y);
                            if (ChekColorOfPixel(_color))
                            {
                                color = texture.GetPixel(x, y);
                                if (color.a < 1)
                                {
                                    float _distance = Vector2.Distance(new Vector2(center.x, center.y), new Vector2(pixel.x, pixel.y));
                                    _color.a = 1 - RiceManager.Instance.GetAlfa(_distance);
                                }
                                // A pixel already at alpha 1 skips the GetAlfa step, so it gets
                                // the source alpha plus 1.
                                _color.a += color.a;
                                texture.SetPixel(x, y, _color);
                            }
                        }
                    }
                }

                texture.Apply();
            }
        }

        /// <summary>
        /// A source alpha above 0 marks the pixel as part of the grain's shape.
        /// </summary>
        bool ChekColorOfPixel(Color _color)
        {
            if (_color.a > 0)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Makes 11 calls to Painting (i from 0 to 10), 0.2 s apart, each with radius 0.3 at a
        /// random world point within 0.3 of the origin.
        /// </summary>
        IEnumerator Paint()
        {
            int i = 0;
            while (i <= 10)
            {
                yield return new UnityEngine.WaitForSeconds(0.2f);
                Painting(new Vector2(UnityEngine.Random.Range(-0.3f, 0.3f), UnityEngine.Random.Range(-0.3f, 0.3f)), 0.3f);
                i++;
            }
        }

        /// <summary>
        /// Only logs whether the point is "In" or "Out". A right-angle rotation uses the
        /// axis-aligned rectangle; any other angle uses four line inequalities built from a1..a4
        /// and b1..b4.
        /// </summary>
        public void Paint(Vector2 point, float radius)
        {
            float X = point.x;
            float Y = point.y;

            if (isGoodRotation)
            {
                if (X > left && X < right && Y < top && Y > bottom)
                {
                    Debug.Log(isGoodRotation + " || In");
                }
                else
                {
                    Debug.Log(isGoodRotation + " || Out");
                }

            }
            else
            {
                if (Y <= X * a1 + b1 && Y >= X * a2 + b2 && Y >= X * a3 + b3 && Y <= X * a4 + b4)
                {
                    Debug.Log(isGoodRotation + " || In");
                }
                else
                {
                    Debug.Log(isGoodRotation + " || Out");
                }
            }
        }

        /// <summary>
        /// Turns spinning back on in Update.
        /// </summary>
        void qe()
        {
            isMove = true;
        }
    }
}
