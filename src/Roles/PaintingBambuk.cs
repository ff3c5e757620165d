/*
 * Reveals a hidden picture by painting it onto a blank copy of the object's sprite. Start copies
 * the sprite's texture into a new editable texture, clears it and shows it in place of the
 * original sprite. Mouse clicks and drags then copy visible pixels from the example texture into
 * that canvas, in a circle around the cursor; DrawRectangle fills the band between two drag points
 * that lie far apart. ChekResult polls the revealed-pixel count and swaps the original sprite back
 * once m_Percent is reached. AutoDraw and DrawTexture reveal a chosen sprite row by row, following
 * a target object's height.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Roles
{
    using Point = Effects.Point;

    /// <summary>
    /// Место для быренья
    /// </summary>
    [RequireComponent(typeof (SpriteRenderer))]
    public class PaintingBambuk : MonoBehaviour
    {
        /// <summary>
        /// When true, Start leaves isActive false, so the mouse handlers do nothing from the start.
        /// </summary>
        public bool isAutoDrawing;
        /// <summary>
        /// Данный размер рисования
        /// </summary>
        public int m_Radius = 10;
        /// <summary>
        ///  Данные картинки в процентах 
        /// </summary>
        public float m_Percent = 50f;
        /// <summary>
        /// Source sprites for AutoDraw; the index passed to it must be within this array.
        /// </summary>
        public Sprite[] m_Sprites;

        /// <summary>
        /// Gates all three painting steps of OnMouseDown and OnMouseDrag; ChekResult clears it once
        /// the threshold is reached.
        /// </summary>
        bool isActive;
        
        /// <summary>
        /// Set to a new empty list in Start.
        /// </summary>
        List<Point> m_ControlPointList; // координаты точки рисования

        /// <summary>
        /// texture is the canvas the renderer shows, and m_ExampleTexture is the source whose
        /// pixels get copied into it; both are indexed with the canvas's pixel coordinates.
        /// </summary>
        Texture2D texture, m_ExampleTexture;

        Vector2 mouseClickPositon;
        Vector2 m_ColliderCenterPosition;
        Vector2 size;
        BoxCollider2D m_collider2D;
        SpriteRenderer m_SpriteRenderer;
        /// <summary>
        /// World-space edges of the scaled collider, computed once in Start and used to map mouse
        /// and target positions to texture pixels.
        /// </summary>
        float width, height, left, right, top, bot;
        int x, y;
        Point m_Nearest1, m_Nearest2;
        /// <summary>
        /// countResultPixels is the canvas's total pixel count, transparent pixels included;
        /// currentResultPixels counts pixels revealed by the mouse methods.
        /// </summary>
        int countResultPixels, currentResultPixels;
        Color color, _color;
        Sprite m_ExampleSprite;
        /// <summary>
        /// Drag points in texture pixels; OnMouseUp sets the current one to null.
        /// </summary>
        Point mouseClickPositonPoint;
        Point mousePreviousClickPositonPoint;
        /// <summary>
        /// Scratch bounds that both ChekColorOfGroupPixels and ChangeGroupPixels overwrite on every
        /// call.
        /// </summary>
        int startX, startY, finishX, finishY;

        void Start()
        {
            if (!isAutoDrawing) { isActive = true; }
            else { isActive = false; }

            m_SpriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();
            // Kept so Paint can restore the original sprite after the renderer's sprite is
            // replaced below.
            m_ExampleSprite = this.gameObject.GetComponent<SpriteRenderer>().sprite;
            m_collider2D = this.gameObject.GetComponent<BoxCollider2D>();

            if (m_ExampleSprite != null)
            {
                // The collider is sized to the sprite's bounds in local units; width and height
                // then apply the object's own local scale and, if it has a parent, only that
                // immediate parent's scale.
                m_collider2D.size = m_ExampleSprite.bounds.size;
                m_ExampleTexture = m_ExampleSprite.texture;

                if (transform.parent != null)
                {
                    width = m_collider2D.size.x * transform.localScale.x * transform.parent.localScale.x;
                    height = m_collider2D.size.y * transform.localScale.y * transform.parent.localScale.y;
                }
                else
                {
                    width = m_collider2D.size.x * transform.localScale.x;
                    height = m_collider2D.size.y * transform.localScale.y;
                }
                // Example: center x 0 and width 4 give left -2 and right 2.
                left = m_collider2D.bounds.center.x - width / 2;
                right = m_collider2D.bounds.center.x + width / 2;
                top = m_collider2D.bounds.center.y + height / 2;
                bot = m_collider2D.bounds.center.y - height / 2;
                m_ColliderCenterPosition = m_collider2D.bounds.center;

                //вычисляем текущую текстуру
                Texture2D maintexture = this.m_SpriteRenderer.sprite.texture;
                
                //создаём копию текстуры
                texture = new Texture2D(maintexture.width, maintexture.height);

                //в эту текстуру кладём размер и цвет реального спрайта
                texture.SetPixels(maintexture.GetPixels());

                //Размер спрайта который мы будем рисовать
                size = new Vector2(maintexture.width, maintexture.height);

                //на место спрайта кладём созданный из текстуры
                m_SpriteRenderer.sprite = Sprite.Create(texture, new Rect(Vector2.zero, new Vector2(size.x, size.y)), new Vector2(0.5f, 0.5f));

                //создаём массив точек который был перемещён
                m_ControlPointList = new List<Point>();

                //вычисляем текущую текстуру
                maintexture = this.gameObject.GetComponent<SpriteRenderer>().sprite.texture;

                //заполняем счётчики 
                currentResultPixels = 0;
                // Example: a 100 by 100 texture gives 10000, so with m_Percent 50 ChekResult waits
                // for 5000 revealed pixels.
                countResultPixels = maintexture.width * maintexture.height;

                //таким образом мы делаем оригинальную картинку прозрачной
                for (int w = 0; w < maintexture.width; w++)
                {
                    // After this loop every canvas pixel has alpha 0, which the painting methods
                    // read as not yet revealed.
                    for (int z = 0; z < maintexture.height; z++)
                    {
                        //с помощью этих счётчиков мы делаем каждый пиксель прозрачным
                        texture.SetPixel(w, z, Color.clear);
                    }
                }
                //применяем изменения
                texture.Apply();

                //на данный момент времени при старте не выбрана точка
                m_Nearest1 = new Point(0, 0);
                m_Nearest2 = new Point(0, 0);

                // Started only on this branch, so no threshold check runs when the sprite is
                // missing.
                StartCoroutine(ChekResult()); // начинаем проверять состояние закрашенных пикселей
            }
            else
            {
                // On this path no canvas is created and the bounds stay at zero.
                Debug.LogError("Sprite in SpriteRenderer is null or empty");
            }
        }

        void OnMouseDown()
        {
            if (isActive == true)
            {
                // ScreenToWorldPoint returns a Vector3; assigning it to a Vector2 drops z.
                mouseClickPositon = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                //вычисляем х и у координаты реального спрайта которые мы выбрали (подсчитали число пикселей)
                x = Mathf.RoundToInt((texture.width) / (right - left) * (mouseClickPositon.x - left)) - 1;
                // Maps world position to pixel index. Example: texture width 200, left -1, right
                // 1, mouse x 0 gives 200 / 2 * 1 = 100, rounded 100, minus 1 gives column 99.
                y = Mathf.RoundToInt((texture.height) / (top - bot) * (mouseClickPositon.y - bot)) - 1;

                // Clamped to 0 through width - 1, so a click on the collider's edge still
                // addresses a real pixel.
                if (x < 0) { x = 0; }
                if (y < 0) { y = 0; }


                if (x >= texture.width) { x = texture.width - 1; }
                if (y >= texture.height) { y = texture.height - 1; }

                // Painting and the GPU upload are skipped when the example has no visible pixel in
                // the square around the cursor.
                if (ChekColorOfGroupPixels() == true)
                {
                    ChangeGroupPixels();
                    // SetPixel changes only show on screen after Apply uploads them.
                    texture.Apply();
                }

            }
        }

        //при перетаскивании курсора мыши
        void OnMouseDrag()
        {
            if (isActive == true)
            {
                // The previous point is saved before the current one is recomputed, so the two can
                // be joined below.
                mousePreviousClickPositonPoint = mouseClickPositonPoint;

                mouseClickPositon = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                //вычисляем х и у координаты реального спрайта которые мы выбрали (подсчитали число пикселей)
                x = Mathf.RoundToInt((texture.width) / (right - left) * (mouseClickPositon.x - left)) - 1;
                y = Mathf.RoundToInt((texture.height) / (top - bot) * (mouseClickPositon.y - bot)) - 1;

                // The point is built before clamping, so it may lie outside the texture;
                // DrawRectangle clamps its own scan bounds.
                mouseClickPositonPoint = new Point(x, y);

                if (x < 0) { x = 0; }
                if (y < 0) { y = 0; }


                if (x >= texture.width) { x = texture.width - 1; }
                if (y >= texture.height) { y = texture.height - 1; }

                if (ChekColorOfGroupPixels() == true)
                {
                    ChangeGroupPixels();
                    texture.Apply();
                }

                // On the first drag event of a stroke the previous point is null, because
                // OnMouseUp clears it and OnMouseDown never sets it; so no band joins two strokes.
                if (mousePreviousClickPositonPoint != null)
                {
                    // Nearby points are already joined by overlapping circles. Example: radius 10
                    // with points (0,0) and (6,8) gives distance 10, which is not greater, so no
                    // band is drawn.
                    if (Distance(mouseClickPositonPoint, mousePreviousClickPositonPoint) > m_Radius)
                    {
                        DrawRectangle(mouseClickPositonPoint, mousePreviousClickPositonPoint);
                        texture.Apply();
                    }
                }
            }
        }

        /// <summary>
        /// Runs whether or not painting is active.
        /// </summary>
        void OnMouseUp()
        {
            // Clearing the last point stops the next stroke from being joined to the end of
            // this one.
            mouseClickPositonPoint = null;
        }

        void Paint()
        {
            // Replaces the canvas sprite with the sprite captured in Start.
            m_SpriteRenderer.sprite = m_ExampleSprite;
        }

        IEnumerator ChekResult()
        {
            // Only pixels with alpha above 0 raise currentResultPixels, so the loop ends only if
            // the example has at least the threshold count of visible pixels.
            while (currentResultPixels < countResultPixels * m_Percent / 100f)
            {
                yield return new WaitForSeconds(0.3f);//задержка что бы компенсировать загрузку
            }

            Paint();
            isActive = false;
        }

        float Distance(Point p1, Point p2)
        {
            // Euclidean distance between the two points in pixels.
            return Mathf.Sqrt((p1.x - p2.x) * (p1.x - p2.x) + (p1.y - p2.y) * (p1.y - p2.y));
        }

        bool ChekColorOfPixel(Color _color)
        {
            // Any non-zero alpha, however faint, counts as a pixel to reveal.
            if (_color.a > 0)
            {
                return true; // тогда рисуем
            }
            else { return false; } // пропускаем шаг
        }

        bool ChekColorOfGroupPixels()
        {
            // The square runs from x - radius up to x + radius, with the finish exclusive.
            // Example: x 5, radius 10 gives columns 0 to 14 after clamping.
            startX = x - m_Radius;
            startY = y - m_Radius;
            finishX = x + m_Radius;
            finishY = y + m_Radius;

            if (startX < 0) { startX = 0; }
            if (startY < 0) { startY = 0; }
            if (finishX > texture.width) { finishX = texture.width; }
            if (finishY > texture.height) { finishY = texture.height; }

            for (int tmp_i = startX; tmp_i < finishX; tmp_i++)
            {
                for (int tmp_j = startY; tmp_j < finishY; tmp_j++)
                {
                    // Reads the example, not the canvas, and returns on the first visible pixel
                    // found.
                    color = m_ExampleTexture.GetPixel(tmp_i, tmp_j);
                    if (color.a > 0)
                    {
                        return true; // тогда рисуем
                    }
                }
            }
            // Reached only when the whole clamped square is transparent in the example.
            return false; // пропускаем шаг
        }

        void ChangeGroupPixels()
        {
            startX = x - m_Radius;
            startY = y - m_Radius;
            finishX = x + m_Radius;
            finishY = y + m_Radius;

            if (startX < 0) { startX = 0; }
            if (startY < 0) { startY = 0; }
            if (finishX > texture.width) { finishX = texture.width; }
            if (finishY > texture.height) { finishY = texture.height; }

            for (int tmp_i = startX; tmp_i < finishX; tmp_i++)
            {
                for (int tmp_j = startY; tmp_j < finishY; tmp_j++)
                {
                    // Keeps only pixels in the circle around (x, y); because the square's finish
                    // is exclusive, the points at x + radius and y + radius are never tested.
                    if ((tmp_i - x) * (tmp_i - x) + (tmp_j - y) * (tmp_j - y) <= m_Radius * m_Radius)
                    {
                        _color = m_ExampleTexture.GetPixel(tmp_i, tmp_j);
                        if (ChekColorOfPixel(_color) == true)
                        {
                            // Alpha 0 on the canvas marks a pixel not yet revealed, so a pixel
                            // painted over again is not counted twice.
                            if (texture.GetPixel(tmp_i, tmp_j).a == 0)
                            {
                                texture.SetPixel(tmp_i, tmp_j, _color);
                                currentResultPixels++;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Paints example pixels in the band between two drag points; diagonal segments get a
        /// rotated rectangle, and segments along one axis get a plain box.
        /// </summary>
        void DrawRectangle(Point from, Point to)
        {
            float x1 = from.x;
            float x2 = to.x;

            float y1 = from.y;
            float y2 = to.y;

            float difX = x2 - x1;
            float difY = y2 - y1;

            float k1, b1, k2, b2, k3, b3, k4, b4, qa, qb, qc, qd, x_min, x_max, y_min, y_max;

            Point pointOfRect1, pointOfRect2, pointOfRect3, pointOfRect4, outer1, outer2, outer3, outer4;

            if (difX != 0 && difY != 0)
            {
                // This condition reduces to difY < 0; swapping the ends makes the segment always
                // run upward in y.
                if (difX > 0 && difY < 0 || difX < 0 && difY < 0)
                {
                    x1 = to.x; y1 = to.y;
                    x2 = from.x; y2 = from.y;
                    difX = x2 - x1; difY = y2 - y1;
                }

                // k1 and b1 describe the segment's line y = k1 x + b1.
                k1 = difY / difX;
                b1 = y1 - k1 * x1;

                k2 = k1;
                b2 = y1 - k1 * x1;

                // k3 and b3 give the perpendicular through (x1, y1), and k4 and b4 the
                // perpendicular through (x2, y2).
                k3 = -1 / k1;
                b3 = y1 + x1 / k1;

                k4 = k3;
                b4 = y2 + x2 / k1;

                // These are the coefficients of the quadratic for where the perpendicular meets
                // the circle of m_Radius around (x1, y1); because the line passes through the
                // centre, it has two roots whenever m_Radius > 0.
                qa = 1 + k3 * k3;
                qb = 2 * k3 * (b3 - y1) - 2 * x1;
                qc = x1 * x1 + (b3 - y1) * (b3 - y1) - m_Radius * m_Radius;
                qd = Mathf.Sqrt(qb * qb - 4 * qa * qc);

                // Example: from (0,0) to (10,10) with radius 10 gives k3 = -1, b3 = 0, qa 2, qb 0,
                // qc -100, qd about 28.28, so the roots are about -7.07 and 7.07 and the corners
                // (-7,7) and (7,-7) after truncation toward zero.
                x_min = (-qb - qd) / (2 * qa);
                y_min = k3 * x_min + b3;
                pointOfRect1 = new Point((int)x_min, (int)y_min);

                x_min = (-qb + qd) / (2 * qa);
                y_min = k3 * x_min + b3;
                pointOfRect2 = new Point((int)x_min, (int)y_min);

                float halfWidth = Distance(pointOfRect1, pointOfRect2) / 2;
                b1 += halfWidth + 2;
                b2 -= halfWidth + 2;

                // The same step at the far end; in the example b4 = 20, which gives corners (2,17)
                // and (17,2).
                qa = 1 + k4 * k4;
                qb = 2 * k4 * (b4 - y2) - 2 * x2;
                qc = x2 * x2 + (b4 - y2) * (b4 - y2) - m_Radius * m_Radius;
                qd = Mathf.Sqrt(qb * qb - 4 * qa * qc);

                x_min = (-qb - qd) / (2 * qa);
                y_min = k4 * x_min + b4;
                pointOfRect3 = new Point((int)x_min, (int)y_min);

                x_min = (-qb + qd) / (2 * qa);
                y_min = k4 * x_min + b4;
                pointOfRect4 = new Point((int)x_min, (int)y_min);

                List<Point> pointOfRect = new List<Point>();
                pointOfRect.Add(pointOfRect1);
                pointOfRect.Add(pointOfRect2);
                pointOfRect.Add(pointOfRect3);
                pointOfRect.Add(pointOfRect4);

                // The scan box is the corners' bounding box widened by one pixel and clamped; in
                // the example it becomes x 0 to 18 and y 0 to 18.
                x_min = FindMin(pointOfRect1.x, pointOfRect2.x, pointOfRect3.x, pointOfRect4.x) - 1;
                if (x_min < 0) { x_min = 0; }

                x_max = FindMax(pointOfRect1.x, pointOfRect2.x, pointOfRect3.x, pointOfRect4.x) + 1;
                if (x_max > texture.width) { x_max = texture.width; }

                y_min = FindMin(pointOfRect1.y, pointOfRect2.y, pointOfRect3.y, pointOfRect4.y) - 1;
                if (y_min < 0) { y_min = 0; }

                y_max = FindMax(pointOfRect1.y, pointOfRect2.y, pointOfRect3.y, pointOfRect4.y) + 1;
                if (y_max > texture.height) { y_max = texture.height; }

                // The extreme corners name the rectangle's four edges; in the example they are
                // Left (-7,7), Right (17,2), Top (2,17) and Bottom (7,-7).
                outer1 = Left(pointOfRect);
                outer2 = Right(pointOfRect);
                outer3 = Top(pointOfRect);
                outer4 = Bottom(pointOfRect);

                // Recomputed edges: Left to Top, Bottom to Right, Bottom to Left, and Top to
                // Right; the test inside the loops keeps pixels below the two upper edges and
                // above the two lower ones.
                k1 = 1f * (outer3.y - outer1.y) / (outer3.x - outer1.x);
                b1 = 1f * outer1.y - k1 * outer1.x;

                k2 = 1f * (outer2.y - outer4.y) / (outer2.x - outer4.x);
                b2 = 1f * outer4.y - k2 * outer4.x;

                k3 = 1f * (outer1.y - outer4.y) / (outer1.x - outer4.x);
                b3 = 1f * outer4.y - k3 * outer4.x;

                k4 = 1f * (outer2.y - outer3.y) / (outer2.x - outer3.x);
                b4 = 1f * outer3.y - k4 * outer3.x;

                for (int tmp_i = (int)x_min; tmp_i < (int)x_max; tmp_i++)
                {
                    for (int tmp_j = (int)y_min; tmp_j < (int)y_max; tmp_j++)
                    {
                        // Only hidden pixels with alpha > 0 are copied, and only if they are not
                        // yet revealed in the canvas, so each pixel adds to the count at most
                        // once.
                        if (tmp_j <= tmp_i * k1 + b1 && tmp_j >= tmp_i * k2 + b2 && tmp_j >= tmp_i * k3 + b3 && tmp_j <= tmp_i * k4 + b4)
                        {
                            _color = m_ExampleTexture.GetPixel(tmp_i, tmp_j);
                            if (ChekColorOfPixel(_color) == true)
                            {
                                if (texture.GetPixel(tmp_i, tmp_j).a == 0)
                                {
                                    texture.SetPixel(tmp_i, tmp_j, _color);
                                    currentResultPixels++;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                if (difX == 0)
                {
                    // For a vertical segment the box spans the radius on both sides, trimmed by
                    // one pixel. Example: x 50 with radius 10 scans columns 41 to 58.
                    x_min = FindMin(from.x - m_Radius, to.x - m_Radius, from.x + m_Radius, to.x + m_Radius) + 1;
                    if (x_min < 0) { x_min = 0; }

                    x_max = FindMax(from.x - m_Radius, to.x - m_Radius, from.x + m_Radius, to.x + m_Radius) - 1;
                    if (x_max > texture.width) { x_max = texture.width; }
                }
                else
                {
                    // Along the segment's own axis the box stays between the endpoints, leaving
                    // out their own rows or columns. Example: x from 20 to 40 scans 21 to 38.
                    x_min = FindMin(from.x, to.x, from.x, to.x) + 1;
                    if (x_min < 0) { x_min = 0; }

                    x_max = FindMax(from.x, to.x, from.x, to.x) - 1;
                    if (x_max > texture.width) { x_max = texture.width; }
                }
                if (difY == 0)
                {
                    y_min = FindMin(from.y - m_Radius, to.y - m_Radius, from.y + m_Radius, to.y + m_Radius) + 1;
                    if (y_min < 0) { y_min = 0; }

                    y_max = FindMax(from.y - m_Radius, to.y - m_Radius, from.y + m_Radius, to.y + m_Radius) - 1;
                    if (y_max > texture.height) { y_max = texture.height; }
                }
                else
                {
                    y_min = FindMin(from.y, to.y, from.y, to.y) + 1;
                    if (y_min < 0) { y_min = 0; }

                    y_max = FindMax(from.y, to.y, from.y, to.y) - 1;
                    if (y_max > texture.height) { y_max = texture.height; }
                }

                for (int tmp_i = (int)x_min; tmp_i < (int)x_max; tmp_i++)
                {
                    for (int tmp_j = (int)y_min; tmp_j < (int)y_max; tmp_j++)
                    {
                        _color = m_ExampleTexture.GetPixel(tmp_i, tmp_j);
                        if (ChekColorOfPixel(_color) == true)
                        {
                            if (texture.GetPixel(tmp_i, tmp_j).a == 0)
                            {
                                texture.SetPixel(tmp_i, tmp_j, _color);
                                currentResultPixels++;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Left, Right, Top and Bottom each return the first point holding the extreme value, so
        /// ties go to the lower list index.
        /// </summary>
        Point Left(List<Point> points)
        {
            var minX = points[0].x;
            var left = 0;
            for (var i = 0; i < points.Count; i++)
            {
                if ((points[i].x < minX) == true)
                {
                    minX = points[i].x;
                    left = i;
                }
            }
            return points[left];
        }

        Point Right(List<Point> points)
        {
            var maxX = points[0].x;
            var right = 0;
            for (var i = 0; i < points.Count; i++)
            {
                if ((points[i].x > maxX) == true)
                {
                    maxX = points[i].x;
                    right = i;
                }
            }
            return points[right];
        }

        Point Top(List<Point> points)
        {
            var maxY = points[0].y;
            var top = 0;
            for (var i = 0; i < points.Count; i++)
            {
                if ((points[i].y > maxY) == true)
                {
                    maxY = points[i].y;
                    top = i;
                }
            }
            return points[top];
        }

        Point Bottom(List<Point> points)
        {
            var minY = points[0].y;
            var bottom = 0;
            for (var i = 0; i < points.Count; i++)
            {
                if ((points[i].y < minY) == true)
                {
                    minY = points[i].y;
                    bottom = i;
                }
            }
            return points[bottom];
        }

        /// <summary>
        /// FindMin and FindMax return the smallest and largest of four ints.
        /// </summary>
        int FindMin(int x1, int x2, int x3, int x4)
        {
            int mins = x1;
            if (mins > x2) { mins = x2; }
            if (mins > x3) { mins = x3; }
            if (mins > x4) { mins = x4; }

            return mins;
        }

        int FindMax(int x1, int x2, int x3, int x4)
        {
            int maxs = x1;
            if (maxs < x2) { maxs = x2; }
            if (maxs < x3) { maxs = x3; }
            if (maxs < x4) { maxs = x4; }

            return maxs;
        }

        /// <summary>
        /// Resets the canvas to fully transparent and the revealed count to zero, and sets the
        /// material from DataScript; it neither changes isActive nor restarts ChekResult.
        /// </summary>
        public void Init()
        {
            currentResultPixels = 0;
            m_SpriteRenderer.material=DataScript.Instance.GetSplatter();
            for (int i = 0; i < texture.width; i++)
            {
                for (int j = 0; j < texture.height; j++)
                {
                    texture.SetPixel(i, j, Color.clear);
                }
            }
            texture.Apply();
            if (m_SpriteRenderer.sprite != m_ExampleSprite)
            {
                // The sprite is destroyed only when it is not the original one, so the sprite
                // captured in Start survives for Paint.
                Destroy(m_SpriteRenderer.sprite);
            }
            m_SpriteRenderer.sprite = Sprite.Create(texture, new Rect(Vector2.zero, new Vector2(size.x, size.y)), new Vector2(0.5f, 0.5f));
        }

        public void AutoDraw(GameObject target,int index)
        {
            // Replaces the example texture, so later mouse painting also copies from this sprite.
            m_ExampleTexture = m_Sprites[index].texture;
            StartCoroutine(DrawTexture(texture, m_ExampleTexture, target));
        }
        // рисование в родной текстуре
        IEnumerator DrawTexture(Texture2D canvas, Texture2D exampleTexture, GameObject target)
        {
            // Starts at the top row and moves down.
            int startY = exampleTexture.height - 1;
            while(startY>0)
            {
                int count = 0;
                yield return new WaitForSeconds(0.05f);

                // end is how many rows lie between the current row and the target's row. Example:
                // height 100, bot 0, top 10, target y 5 gives round(50) = 50, so from row 99 end
                // is 48 and rows 99 down to 51 are copied.
                int end = startY - Mathf.RoundToInt((texture.height) / (top - bot) * (target.transform.position.y - bot)) - 1;

                for (int i = 0; i < canvas.width; i++)
                {
                    // A negative end means the target is above the current row; then no row is
                    // copied and startY moves back up by that amount.
                    for(int j=startY;j>=startY-end;j--)
                    {
                        Color col = exampleTexture.GetPixel(i, j);
                        if(col.a>0)
                        {
                            canvas.SetPixel(i, j, col);
                            // Pixels revealed here are not added to currentResultPixels, so they
                            // do not advance ChekResult's threshold.
                            count++;
                        }
                    }
                }
                
                // In the example startY becomes 51; if the target stays put, the next end is 0 and
                // only row 51 is copied.
                startY -= end;
               
                canvas.Apply();
                // Stops once a step reveals no visible pixel and the target no longer moves down;
                // transparent rows on the way do not stop it.
                if (count == 0 && end <= 0) break;
            }
            
        }
    }
}
