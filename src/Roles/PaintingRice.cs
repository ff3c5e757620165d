/*
 * Reveals a sprite by painting it in. Start copies the sprite's texture into a new canvas texture,
 * clears the canvas to transparent and shows it, and keeps the original texture as the source of
 * colors. Presses and drags read the world position of the target transform and map it to pixel
 * coordinates. An elliptical brush copies visible source pixels onto the canvas, and when two drag
 * samples are farther apart than the radius the band between them is filled as well. Each newly
 * revealed pixel raises a counter that a coroutine polls; at m_Percent of all pixels input stops
 * and, in GameMode, the original sprite returns and OnFinished fires.
 */
namespace Roles
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using System;
    using Point = Effects.Point;

    public class PaintingRice : MonoBehaviour
    {
        /// <summary>
        /// Static, so it is shared by every instance; it is raised from ChekResult only when the
        /// threshold is reached and DataScript.Instance.GameMode is true.
        /// </summary>
        public static Action OnFinished;

        /// <summary>
        /// Brush half-size in texture pixels. It sets the scanned square around the brush centre
        /// (x±m_Radius, y±m_Radius), and it is also the drag step length that triggers
        /// DrawRectangle.
        /// </summary>
        public int m_Radius = 10;
        /// <summary>
        /// Percentage of all texture pixels that must be revealed before ChekResult ends; with a
        /// 200×100 texture and 90, that is 18000 pixels.
        /// </summary>
        public float m_Percent = 90f;
        /// <summary>
        /// When set, input stays off after Start until the DrawTexture coroutine started by
        /// AutoDraw turns isActive on.
        /// </summary>
        public bool isAutoDrawing = false;
        /// <summary>
        /// Its world position, not the pointer's, is used as the brush point by both input
        /// handlers; AutoDraw replaces it.
        /// </summary>
        [SerializeField]
        private Transform target;

        /// <summary>
        /// Gates OnMouseDown and OnMouseDrag; it is cleared when the threshold is reached, by
        /// StopAutoDraw and by Init.
        /// </summary>
        private bool isActive;
        List<Point> m_ControlPointList;


        /// <summary>
        /// Canvas shown by the sprite renderer. It starts transparent and only receives pixels
        /// copied from m_ExampleTexture, the original texture, which is only read.
        /// </summary>
        Texture2D texture;
        Texture2D m_ExampleTexture;
        Vector2 mouseClickPositon;
        Vector2 m_ColliderCenterPosition;
        Vector2 size;
        BoxCollider2D m_collider2D;
        SpriteRenderer m_SpriteRenderer;
        /// <summary>
        /// World-space rectangle of the sprite, computed once in Start and used to map a world
        /// point to pixel coordinates.
        /// </summary>
        float width, height, left, right, top, bot;
        /// <summary>
        /// Current brush centre in texture pixels, written by the handlers and read by
        /// ChekColorOfGroupPixels and ChangeGroupPixels.
        /// </summary>
        int x, y;

        Point m_Nearest1, m_Nearest2;

        /// <summary>
        /// Total pixel count of the texture and the number revealed so far; ChekResult compares the
        /// two.
        /// </summary>
        int countResultPixels;
        int currentResultPixels;

        Color color, _color;
        Sprite m_ExampleSprite;

        /// <summary>
        /// Latest and previous drag samples in unclamped pixel coordinates. Both are null after
        /// OnMouseUp, so the first drag of a new stroke never bridges back to the old one.
        /// </summary>
        Point mouseClickPositonPoint;
        Point mousePreviousClickPositonPoint;

        /// <summary>
        /// Clipped scan window shared by the brush methods and overwritten on each call.
        /// </summary>
        int startX, startY, finishX, finishY;
        Coroutine m_Draw;

        void Start()
        {
            if (!isAutoDrawing) { isActive = true; } else { isActive = false; };

            m_SpriteRenderer = gameObject.GetComponent<SpriteRenderer>();
            m_ExampleSprite = gameObject.GetComponent<SpriteRenderer>().sprite;

            m_collider2D = gameObject.GetComponent<BoxCollider2D>();
            if (m_ExampleSprite != null)
            {
                // Sizes the collider to the sprite's bounds so that pointer events, and the world
                // bounds computed below, match the sprite.
                m_collider2D.size = m_ExampleSprite.bounds.size;
                m_ExampleTexture = m_ExampleSprite.texture;

                if (transform.parent != null)
                {
                    // World size is the collider size times the local scale and the parent's
                    // scale; e.g. a 2×1 collider at scale 3 under a parent at scale 2 gives 12×6.
                    width = m_collider2D.size.x * transform.localScale.x * transform.parent.localScale.x;
                    height = m_collider2D.size.y * transform.localScale.y * transform.parent.localScale.y;
                }
                else
                {
                    width = m_collider2D.size.x * transform.localScale.x;
                    height = m_collider2D.size.y * transform.localScale.y;
                }


                // The handlers divide by right−left and top−bot, so these edges must be set before
                // any input arrives.
                left = m_collider2D.bounds.center.x - width / 2;
                right = m_collider2D.bounds.center.x + width / 2;
                top = m_collider2D.bounds.center.y + height / 2;
                bot = m_collider2D.bounds.center.y - height / 2;

                m_ColliderCenterPosition = m_collider2D.bounds.center;

                Texture2D srcTex = m_SpriteRenderer.sprite.texture;
                // The new texture gets the source's size and pixels, and is then cleared below
                // before it is shown.
                texture = new Texture2D(srcTex.width, srcTex.height);
                texture.SetPixels(srcTex.GetPixels());

                size = new Vector2(srcTex.width, srcTex.height);
                // Swaps in a sprite built on the canvas with a centred pivot; the original sprite
                // stays in m_ExampleSprite for Paint to restore.
                m_SpriteRenderer.sprite = Sprite.Create(texture,
                                                        new Rect(Vector2.zero, new Vector2(size.x, size.y)),
                                                        new Vector2(0.5f, 0.5f));

                m_ControlPointList = new List<Point>();

                // The renderer now holds the canvas sprite, so this reads the canvas's dimensions
                // for the pixel count.
                srcTex = gameObject.GetComponent<SpriteRenderer>().sprite.texture;

                currentResultPixels = 0;
                countResultPixels = srcTex.width * srcTex.height;

                // Clears every pixel, because the brush methods treat alpha 0 on the canvas as
                // "not yet revealed".
                for (int i = 0; i < srcTex.width; i++)
                {
                    for (int j = 0; j < srcTex.height; j++)
                    {
                        texture.SetPixel(i, j, Color.clear);
                    }
                }

                // Apply uploads the pixel changes to the GPU; without it the cleared state would
                // not appear.
                texture.Apply();

                m_Nearest1 = new Point(0, 0);
                m_Nearest2 = new Point(0, 0);

                StartCoroutine(ChekResult());
            }
            else
            {
                Debug.LogError("Sprite in SpriteRenderer is null or empty");
            }
        }

        void OnMouseDown()
        {
            if (isActive)
            {
                // The pointer event only triggers the stroke; the brush point itself comes from
                // the target transform.
                mouseClickPositon = target.position;
                // Maps the position to a pixel by its proportion across the sprite rectangle,
                // minus one. With a 100-pixel-wide texture over 2 units, a point 1 unit from the
                // left gives round(50)−1 = 49; the clamps below keep the result within 0..width−1.
                x = Mathf.RoundToInt(texture.width / (right - left) * (mouseClickPositon.x - left)) - 1;
                y = Mathf.RoundToInt(texture.height / (top - bot) * (mouseClickPositon.y - bot)) - 1;
                
                if (x < 0) { x = 0; }
                if (y < 0) { y = 0; }
                if (x >= texture.width) { x = texture.width - 1; }
                if (y >= texture.height) { y = texture.height - 1; }

                // The brush paints, and the texture is uploaded, only when the source has a
                // visible pixel in the square around the point.
                if (ChekColorOfGroupPixels())
                {
                    ChangeGroupPixels();
                    texture.Apply();
                }
            }
        }

        void OnMouseDrag()
        {
            if (isActive)
            {
                // Moves the last sample into the previous slot before a new one is taken, so the
                // pair spans one drag step.
                mousePreviousClickPositonPoint = mouseClickPositonPoint;

                mouseClickPositon = target.position;
                x = Mathf.RoundToInt(texture.width / (right - left) * (mouseClickPositon.x - left)) - 1;
                y = Mathf.RoundToInt(texture.height / (top - bot) * (mouseClickPositon.y - bot)) - 1;

                // The sample is stored before the clamps below, so segment endpoints may lie
                // outside the texture even though x and y are clamped.
                mouseClickPositonPoint = new Point(x, y);

                if (x < 0) { x = 0; }
                if (y < 0) { y = 0; }
                if (x >= texture.width) { x = texture.width - 1; }
                if (y >= texture.height) { y = texture.height - 1; }

                if (ChekColorOfGroupPixels())
                {
                    ChangeGroupPixels();
                    texture.Apply();
                }

                // Fills the band between samples when the step is longer than m_Radius, so fast
                // drags leave no gaps between stamps; with radius 10, a step from (0,0) to (30,40)
                // has length 50 and triggers it.
                if (mousePreviousClickPositonPoint != null && Distance(mouseClickPositonPoint, mousePreviousClickPositonPoint) > m_Radius)
                {
                    DrawRectangle(mouseClickPositonPoint, mousePreviousClickPositonPoint);
                    texture.Apply();
                }
            }
        }

        void OnMouseUp()
        {
            // Clearing both samples keeps the next stroke from bridging to this one.
            mousePreviousClickPositonPoint = null;
            mouseClickPositonPoint = null;
        }

        void Paint()
        {
            m_SpriteRenderer.sprite = m_ExampleSprite;
        }

        IEnumerator ChekResult()
        {
            // Polls every 0.3 seconds instead of checking after each stroke; with 20000 pixels and
            // 90 percent, the loop exits once 18000 are revealed.
            while (currentResultPixels < (countResultPixels * m_Percent) / 100)
            {
                yield return new WaitForSeconds(0.3f);
            }

            if (DataScript.Instance.GameMode)
            {
                Paint();
                OnFinished?.Invoke();
            }

            // Input stops in both modes; when GameMode is false the canvas stays on screen and
            // OnFinished is not raised.
            isActive = false;
        }

        float Distance(Point p1, Point p2)
        {
            // Euclidean distance in pixels; e.g. (0,0) to (3,4) gives 5.
            return Mathf.Sqrt((p1.x - p2.x) * (p1.x - p2.x) + (p1.y - p2.y) * (p1.y - p2.y));
        }

        bool ChekColorOfPixel(Color _color)
        {
            // Any nonzero alpha counts, so semi-transparent source pixels are copied too.
            if (_color.a > 0)
            {
                return true;
            }

            return false;
        }

        bool ChekColorOfGroupPixels()
        {
            // The window's finish bounds are exclusive, so clamping them to the width and height
            // still covers the last column and row.
            startX = x - m_Radius;
            startY = y - m_Radius;
            finishX = x + m_Radius;
            finishY = y + m_Radius;

            if (startX < 0) 
            { 
                startX = 0;
            }
            if (startY < 0) 
            {
                startY = 0;
            }
            if (finishX > texture.width) 
            {
                finishX = texture.width;
            }
            if (finishY > texture.height) 
            {
                finishY = texture.height;
            }

            // Returns at the first visible source pixel, so the full square is scanned only over
            // transparent source areas.
            for (int i = startX; i < finishX; i++)
            {
                for (int j = startY; j < finishY; j++)
                {
                    color = m_ExampleTexture.GetPixel(i, j);

                    if (color.a > 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        void ChangeGroupPixels()
        {
            startX = x - m_Radius;
            startY = y - m_Radius;
            finishX = x + m_Radius;
            finishY = y + m_Radius;

            // Ellipse semi-axes: horizontal is 0.6 of the radius and vertical is the full radius,
            // so with radius 10 the stamp is 12 pixels wide and 20 tall inside the 20×20 square.
            float a = m_Radius * 0.6f;
            float b = m_Radius;

            if (startX < 0) { startX = 0; }
            if (startY < 0) { startY = 0; }
            if (finishX > texture.width) { finishX = texture.width; }
            if (finishY > texture.height) { finishY = texture.height; }

            for (int i = startX; i < finishX; i++)
            {
                for (int j = startY; j < finishY; j++)
                {
                    // With radius 10, a pixel 6 columns right of the centre on the same row gives
                    // 36/36 = 1 and is painted; at 7 columns it gives about 1.36 and is skipped.
                    if ((i-x)*(i-x) / (a*a) + (j-y)*(j-y) / (b*b) <= 1)
                    {
                        color = m_ExampleTexture.GetPixel(i, j);

                        if (ChekColorOfPixel(color))
                        {
                            // The alpha check keeps each pixel counted once toward
                            // currentResultPixels, however transparent the source pixel is.
                            if (texture.GetPixel(i, j).a == 0)
                            {
                                texture.SetPixel(i, j, color);
                                currentResultPixels++;
                            }
                        }
                    }
                    
                }
            }
        }

        void DrawRectangle(Point from, Point to)
        {
            // Fills a band about 2·m_Radius wide between the two samples. A diagonal move builds a
            // rotated rectangle from line–circle intersections at both ends; a purely horizontal
            // or vertical move uses a plain box.
            float x1 = from.x;
            float x2 = to.x;
            float y1 = from.y;
            float y2 = to.y;

            float k1, b1, k2, b2, k3, b3, k4, b4, x, y;
            Point p1, p2, p3, p4;

            float dX = x2 - x1;
            float dY = y2 - y1;

            if (dX != 0 && dY != 0)
            {
                // Swaps the endpoints whenever y2 is below y1, so the steps that follow always run
                // with dY > 0.
                if( (dX > 0 && dY < 0) || (dX < 0 && dY < 0))
                {
                    float temp;

                    temp = x1;
                    x1 = x2;
                    x2 = temp;

                    temp = y1;
                    y1 = y2;
                    y2 = temp;

                    dX = x2 - x1;
                    dY = y2 - y1;
                }

                // точка пересечения линии и окружности
                k1 = dY / dX;
                b1 = y1 - k1 * x1;

                k2 = k1;
                b2 = y1 - k1 * x1;

                // k3 and k4 are the perpendicular slope −1/k1 through each endpoint; b3 and b4
                // make those lines pass through (x1, y1) and (x2, y2).
                k3 = -1 / k1;
                b3 = y1 + x1 / k1;

                k4 = k3;
                b4 = y2 + x2 / k1;


                // Substituting y = k3·x + b3 into the circle of radius m_Radius around (x1, y1)
                // gives A·x² + B·x + C = 0. Its two roots are p1 and p2, one radius away on each
                // side of the segment.
                float A = 1 + k3 * k3;
                float B, C, D, d, d2, rad;

                B = 2 * k3 * (b3 - y1) - 2 * x1;
                C = x1 * x1 + (b3 - y1) * (b3 - y1) - m_Radius * m_Radius;
                D = B * B - 4 * A * C;

                d = Mathf.Sqrt(D);

                x = (-B - d) / (2 * A);
                y = k3 * x + b3;
                p1 = new Point((int)x, (int)y);

                x = (-B + d) / (2 * A);
                y = k3 * x + b3;
                p2 = new Point((int)x, (int)y);

                d2 = Distance(p1, p2) / 2;
                rad = d2 + 2;
                b1 += rad;
                b2 -= rad;

                // The same construction at (x2, y2) gives p3 and p4, completing the four corners.
                A = 1 + k4 * k4;
                B = 2 * k4 * (b4 - y2) - 2 * x2;
                C = x2 * x2 + (b4 - y2) * (b4 - y2) - m_Radius * m_Radius;
                D = B * B - 4 * A * C;

                d = Mathf.Sqrt(D);

                x = (-B - d) / (2 * A);                
                y = k4 * x + b4;
                p3 = new Point((int)x, (int)y);

                x = (-B + d) / (2 * A);
                y = k4 * x + b4;
                p4 = new Point((int)x, (int)y);

                List<Point> corners = new List<Point>();
                corners.Add(p1);
                corners.Add(p2);
                corners.Add(p3);
                corners.Add(p4);

                // Corner bounding box, widened by one pixel and clipped to the texture, limits the
                // scan.
                int left = FindMin(p1.x, p2.x, p3.x, p4.x) - 1;
                if(left < 0) { left = 0; }
                int right = FindMax(p1.x, p2.x, p3.x, p4.x) + 1;
                if(right > texture.width) { right = texture.width; }
                int bot = FindMin(p1.y, p2.y, p3.y, p4.y) - 1;
                if(bot < 0) { bot = 0; }
                int top = FindMax(p1.y, p2.y, p3.y, p4.y) + 1;
                if(top > texture.height) { top = texture.height; }

                // The extreme corner on each side is taken as that side's corner, so the edges run
                // left–top, top–right, right–bottom and bottom–left.
                Point l = Left(corners);
                Point r = Right(corners);
                Point t = Top(corners);
                Point b = Bottom(corners);

                // Each edge becomes y = k·x + b. A pixel is inside when it lies on or below the
                // two upper edges (k1, k4) and on or above the two lower ones (k2, k3).
                k1 = 1.0f * (t.y - l.y) / (t.x - l.x);
                b1 = 1.0f * l.y - k1 * l.x;
                k2 = 1.0f * (r.y - b.y) / (r.x - b.x);
                b2 = 1.0f * b.y - k2 * b.x;
                k3 = 1.0f * (l.y - b.y) / (l.x - b.x);
                b3 = 1.0f * b.y - k3 * b.x;
                k4 = 1.0f * (r.y - t.y) / (r.x - t.x);
                b4 = 1.0f * t.y - k4 * t.x;

                for (int i = left; i < right; i++)
                {
                    for (int j = bot; j < top; j++)
                    {
                        if (j <= i * k1 + b1 && j >= i * k2 + b2 && j >= i * k3 + b3 && j <= i * k4 + b4)
                        {
                            _color = m_ExampleTexture.GetPixel(i, j);

                            if (ChekColorOfPixel(_color))
                            {
                                if (texture.GetPixel(i, j).a == 0)
                                {
                                    texture.SetPixel(i, j, _color);
                                    currentResultPixels++;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // The axis without movement gets m_Radius on both sides and the moving axis spans
                // between the endpoints. E.g. (10,5) to (10,40) with radius 10 scans x 1..18 and y
                // 6..38.
                int left, right, bot, top;

                if (dX == 0)
                {
                    left = FindMin(from.x - m_Radius, to.x - m_Radius, from.x + m_Radius, to.x + m_Radius) + 1;
                    if(left < 0) { left = 0; }
                    right = FindMax(from.x - m_Radius, to.x - m_Radius, from.x + m_Radius, to.x + m_Radius) - 1;
                    if(right > texture.width) { right = texture.width; }
                }
                else
                {
                    left = FindMin(from.x, to.x, from.x, to.x) + 1;
                    if(left < 0) { left = 0; }
                    right = FindMax(from.x, to.x, from.x, to.x) - 1;
                    if(right > texture.width) { right = texture.width; }
                }

                if (dY == 0)
                {
                    bot = FindMin(from.y - m_Radius, to.y - m_Radius, from.y + m_Radius, to.y + m_Radius) + 1;
                    if(bot < 0) { bot = 0; }
                    top = FindMax(from.y - m_Radius, to.y - m_Radius, from.y + m_Radius, to.y + m_Radius) - 1;
                    if(top > texture.height) { top = texture.height; }
                }
                else
                {
                    bot = FindMin(from.y, to.y, from.y, to.y) + 1;
                    if(bot < 0) { bot = 0; }
                    top = FindMax(from.y, to.y, from.y, to.y) - 1;
                    if(top > texture.height) { top = texture.height; }
                }

                for (int i = left; i < right; i++)
                {
                    for (int j = bot; j < top; j++)
                    {
                        _color = m_ExampleTexture.GetPixel(i, j);

                        if (ChekColorOfPixel(_color))
                        {
                            if (texture.GetPixel(i, j).a == 0)
                            {
                                texture.SetPixel(i, j, _color);
                                currentResultPixels++;
                            }
                        }
                    }
                }
            }

            
        }

        /// <summary>
        /// Left, Right, Top and Bottom each return the first point holding the extreme coordinate,
        /// since only strict comparisons replace the pick; the list must not be empty.
        /// </summary>
        Point Left(List<Point> points)
        {
            float minX = points[0].x;
            int minPos = 0;

            for (int i = 0; i < points.Count; i++)
            {
                if (points[i].x < minX)
                {
                    minX = points[i].x;
                    minPos = i;
                }
            }

            return points[minPos];
        }

        Point Right(List<Point> points)
        {
            float maxX = points[0].x;
            int maxPos = 0;

            for (int i = 0; i < points.Count; i++)
            {
                if (points[i].x > maxX)
                {
                    maxX = points[i].x;
                    maxPos = i;
                }
            }

            return points[maxPos];
        }

        Point Top(List<Point> points)
        {
            float maxY = points[0].y;
            int maxPos = 0;

            for (int i = 0; i < points.Count; i++)
            {
                if (points[i].y > maxY)
                {
                    maxY = points[i].y;
                    maxPos = i;
                }
            }

            return points[maxPos];
        }

        Point Bottom(List<Point> points)
        {
            float minY = points[0].y;
            int minPos = 0;

            for (int i = 0; i < points.Count; i++)
            {
                if (points[i].y < minY)
                {
                    minY = points[i].y;
                    minPos = i;
                }
            }

            return points[minPos];
        }

        /// <summary>
        /// Smallest of four ints; FindMax below mirrors it.
        /// </summary>
        int FindMin(int x1, int x2, int x3, int x4)
        {
            int min = x1;
            if (min > x2) { min = x2; }
            if (min > x3) { min = x3; }
            if (min > x4) { min = x4; }

            return min;
        }

        int FindMax(int x1, int x2, int x3, int x4)
        {
            int max = x1;
            if (max < x2) { max = x2; }
            if (max < x3) { max = x3; }
            if (max < x4) { max = x4; }

            return max;
        }

        public void AutoDraw(GameObject _target, int index)
        {
            Debug.Log("StartDraw");
            target = _target.transform;
            // The coroutine handle is kept so StopAutoDraw can end it; from here on the brush
            // follows _target.
            m_Draw = StartCoroutine(DrawTexture(texture, m_ExampleTexture));
        }

        public void StopAutoDraw()
        {
            Debug.Log("StopDraw");
            // Clearing isActive also ends the DrawTexture loop at its next check.
            isActive = false;
            StopCoroutine(m_Draw);
        }

        IEnumerator DrawTexture(Texture2D canvas, Texture2D exampleTexture)
        {
            // Both handlers ignore calls while isActive is false. The first press stamps once,
            // then a drag is replayed every 0.05 seconds until ChekResult or StopAutoDraw clears
            // isActive.
            isActive = true;
            OnMouseDown();

            // With the collider off, Unity sends no real pointer events to this object during the
            // replay.
            m_collider2D.enabled = false;

            while(isActive)
            {
                yield return new WaitForSeconds(0.05f);
                OnMouseDrag();
            }
        }

        public void Init()
        {
            // Stops the check and any replay and drops the drag samples; input stays off until
            // DrawTexture sets isActive again.
            StopAllCoroutines();
            OnMouseUp();
            gameObject.SetActive(true);
            isActive = false;
            currentResultPixels = 0;

            for (int i = 0; i < texture.width; i++)
            {
                for (int j = 0; j < texture.height; j++)
                {
                    texture.SetPixel(i, j, Color.clear);
                }
            }

            texture.Apply();

            // Destroys the previous canvas sprite, but never the original restored by Paint,
            // before a fresh sprite is made on the same texture.
            if (m_SpriteRenderer.sprite != m_ExampleSprite)
            {
                Destroy(m_SpriteRenderer.sprite);
            }
            m_SpriteRenderer.sprite = Sprite.Create(texture,
                                                        new Rect(Vector2.zero, new Vector2(size.x, size.y)),
                                                        new Vector2(0.5f, 0.5f));

            StartCoroutine(ChekResult());
        }

        public Bounds GetBounds()
        {
            // Bounds of whichever sprite is shown, either the canvas or the restored original.
            return m_SpriteRenderer.bounds;

        }
    }
}
