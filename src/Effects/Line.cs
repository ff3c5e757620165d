/*
 * Models a 2D line through two points as a*x + b*y + c = 0 and records which side a third
 * reference point lies on. Side tests return -1, 1 or 0 (within a tolerance of the line), and
 * isGoodSide accepts points on the reference side or on the line. The static helper returns the
 * shared endpoint of the two most nearly perpendicular of three lines.
 */
using UnityEngine;
namespace Effects
{
	public class Line
	{
		public float a = 0;

		public float b = 0;

		public float c = 0;

		public Point Point1;

		public Point Point2;

		public int side;

		public Point vector;

		private float tolerance = 1.1f;

		public Line(Point p1, Point p2, Point p3)
		{
			Point1 = p1;
			Point2 = p2;
			// The coefficients come from the two points; for (0,0) and (2,1) this gives a=-1, b=2,
			// c=0.
			a = Point1.y - Point2.y;
			b = Point2.x - Point1.x;
			c = Point1.x * Point2.y - Point2.x * Point1.y;
			// Negating all three keeps the same line but makes the sign of a*x+b*y+c the same
			// whichever point order was passed.
			if (b < 0)
			{
				a = -a;
				b = -b;
				c = -c;
			}
			vector = new Point(p2.x - p1.x, p2.y - p1.y);
			side = GetSide(p3);
		}

		public int GetSide(Point p = null)
		{
			if (p != null)
			{
				// When a is zero the line is horizontal, so y is compared directly; a point
				// exactly on it returns 1, never 0.
				if (a == 0)
				{
					if (Point1.y > p.y)
					{
						return -1;
					}
					else
					{
						return 1;
					}
				}
				if (b == 0)
				{
					if (Point1.x > p.x)
					{
						return -1;
					}
					else
					{
						return 1;
					}
				}
				// For the line above, point (1,1) gives -1+2+0=1, which is within the 1.1
				// tolerance, so it counts as on the line (0).
				if (a * p.x + b * p.y + c < -tolerance)
				{
					return -1;
				}
				else if (a * p.x + b * p.y + c > tolerance)
				{
					return 1;
				}
				else
				{
					return 0;
				}
			}
			// Without a point, this returns the side stored for the constructor's third point.
			return side;
		}

		public int GetSide(int x, int y)
		{
			{
				if (a == 0)
				{
					if (Point1.y > y)
					{
						return -1;
					}
					else
					{
						return 1;
					}
				}
				if (b == 0)
				{
					if (Point1.x > x)
					{
						return -1;
					}
					else
					{
						return 1;
					}
				}
				if (a * x + b * y + c < -tolerance)
				{
					return -1;
				}
				else if (a * x + b * y + c > tolerance)
				{
					return 1;
				}
				else
				{
					return 0;
				}
			}
		}

		public bool isGoodSide(Point p)
		{
			int pointSide = GetSide(p);
			if (pointSide == side || pointSide == 0)
			{
				return true;
			}
			return false;
		}

		public bool isGoodSide(int x, int y)
		{
			int pointSide = GetSide(x, y);
			if (pointSide == side || pointSide == 0)
			{
				return true;
			}
			return false;
		}

		public static Point isPerpendicularity(Line l1, Line l2, Line l3)
		{
			// Absolute dot products of the direction vectors; the smallest marks the pair closest
			// to perpendicular.
			float dot12 = Mathf.Abs(l1.vector.x * l2.vector.x + l1.vector.y * l2.vector.y);
			float dot13 = Mathf.Abs(l1.vector.x * l3.vector.x + l1.vector.y * l3.vector.y);
			float dot32 = Mathf.Abs(l3.vector.x * l2.vector.x + l3.vector.y * l2.vector.y);
			if (dot12 < dot13)
			{
				if (dot12 < dot32)
				{
					// Point2 is returned when Point1 is not shared, without checking that Point2
					// is shared.
					if (l1.Point1.Equals(l2.Point1) || l1.Point1.Equals(l2.Point2))
					{
						return l1.Point1;
					}
					else
					{
						return l1.Point2;
					}
				}
				else
				{
					if (l2.Point1.Equals(l3.Point1) || l2.Point1.Equals(l3.Point2))
					{
						return l2.Point1;
					}
					else
					{
						return l2.Point2;
					}
				}
			}
			else
			{
				if (dot13 < dot32)
				{
					if (l1.Point1.Equals(l3.Point1) || l1.Point1.Equals(l3.Point2))
					{
						return l1.Point1;
					}
					else
					{
						return l1.Point2;
					}
				}
				else
				{
					if (l2.Point1.Equals(l3.Point1) || l2.Point1.Equals(l3.Point2))
					{
						return l2.Point1;
					}
					else
					{
						return l2.Point2;
					}
				}
			}
		}
	}
}
