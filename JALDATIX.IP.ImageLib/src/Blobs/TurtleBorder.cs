/*
 * Walks the border of one labelled region with a square-tracing turtle: it moves one pixel per
 * pass, turning right after landing on a region pixel and left after landing outside, until the
 * last entered region pixel is the start again. Each move between entered pixels is recorded as an
 * 8-direction chain code, counted counter-clockwise from +x with y pointing down. A trapezoid sum
 * over those moves gives the enclosed area, and the perimeter adds straight chords between every
 * maxStepNumber-th entered pixel. ExtractPointListByChainCode replays a chain code to recover the
 * border pixels.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace JALDATIX.IP.ImageLib.Blobs
{
  class TurtleBorder
  {
    /// <summary>
    /// Values count counter-clockwise on screen, so adding 1 turns left and adding 3 turns right.
    /// </summary>
    enum TurtleDirection
    {
      right = 0,
      up = 1,
      left = 2,
      down = 3
    }

    public static void DoMarch(int[,] labelImage, Point startPoint, int label, int maxStepNumber, out List<Int32> ChainCode, out double Perimeter, out double Area)
    {
      int width = labelImage.GetLength(0);
      int height = labelImage.GetLength(1);
      Perimeter = 0;
      Area = 0;
      Double curr_y = 0;

      // The first probe is the pixel below startPoint; LabelImage passes the region's first pixel
      // in row-major order.
      TurtleDirection direction = TurtleDirection.down;
      Point goingPoint = MoveTurtle(startPoint, direction);
      Point prevPoint = startPoint;
      Point prevPointForPerimeter = startPoint;

      ChainCode = new List<int>();

      int stepCounter = 1;

      do
      {
        // Probes outside the image count as outside the region.
        if (goingPoint.X >= 0 && goingPoint.X < width && goingPoint.Y >= 0 &&
            goingPoint.Y < height && labelImage[goingPoint.X, goingPoint.Y] == label)
        {
          direction = TurnRight(direction);
          // After stepping out and turning back, the turtle can re-enter the pixel it just left;
          // that adds no move, so no zero vector enters the chain code.
          if (prevPoint != goingPoint)
          {
            // Consecutive entered pixels are always 8-neighbours, so each component is -1, 0 or 1.
            Point vector = new Point(goingPoint.X - prevPoint.X, goingPoint.Y - prevPoint.Y);
            ChainCode.Add(get8ChainCodeByVector(vector));
            prevPoint = goingPoint;

            // With 9, moves 9, 18, 27 and so on each add the straight distance from the previous
            // sample point, and reaching startPoint adds the closing chord.
            if (stepCounter % maxStepNumber == 0 || startPoint == prevPoint)
            {
              Point vectorPerimeter = new Point(goingPoint.X - prevPointForPerimeter.X, goingPoint.Y - prevPointForPerimeter.Y);
              Perimeter += Math.Sqrt(vectorPerimeter.X * vectorPerimeter.X + vectorPerimeter.Y * vectorPerimeter.Y);
              prevPointForPerimeter = goingPoint;
            }
            stepCounter++;

            //algorihmen für polygon-Flääche mit ganzzahligen Punkten: Gaußsche-Trapezformel
            Area += 1.0 * vector.X * (curr_y + vector.Y / 2.0);
            // curr_y is y relative to startPoint; the line above adds vector.X times the move's
            // mean y. A 2x2 block from (0,0) gives moves 6, 0, 2, 4 with terms 0, 1, 0, 0, so Area
            // is 1, the polygon through pixel centres, not the 4 pixels.
            curr_y += vector.Y;
          }
        }
        else
        {
          // The probe missed the region: turn left before the next move.
          direction = TurnLeft(direction);
        }
        goingPoint = MoveTurtle(goingPoint, direction);
      }
      while (startPoint != prevPoint);

      // The sign depends on the walk's direction; only the magnitude is kept.
      Area = Math.Abs(Area);
    }

    /// <summary>
    /// Returns ChainCode.Count + 1 points beginning with startPoint; an empty code yields just the
    /// start.
    /// </summary>
    public static List<Point> ExtractPointListByChainCode(Point startPoint, List<Int32> ChainCode)
    {
      List<Point> result = new List<Point>();
      Point currentPoint = startPoint;
      result.Add(startPoint);

      for (int i = 0; i < ChainCode.Count; i++)
      {
        currentPoint = getNextChainPointBy8ChainCode(currentPoint, ChainCode[i]);
        result.Add(currentPoint);
      }
      return result;
    }

    static TurtleDirection TurnLeft(TurtleDirection turtleDirection)
    {
      // Adding 1 mod 4 turns counter-clockwise on screen, e.g. down (3) becomes right (0).
      return (TurtleDirection)(((int)turtleDirection + 1) % 4);
    }

    static TurtleDirection TurnRight(TurtleDirection turtleDirection)
    {
      // Adding 3 equals subtracting 1 mod 4 without a negative operand, e.g. right (0) becomes
      // down (3).
      return (TurtleDirection)(((int)turtleDirection + 3) % 4);
    }

    /// <summary>
    /// y grows downward, so up decrements Y; Point is a struct, so the caller's value is not
    /// changed.
    /// </summary>
    static Point MoveTurtle(Point point, TurtleDirection turtleDirection)
    {
      switch (turtleDirection)
      {
        case TurtleDirection.right:
          point.X++;
          break;
        case TurtleDirection.up:
          point.Y--;
          break;
        case TurtleDirection.left:
          point.X--;
          break;
        case TurtleDirection.down:
          point.Y++;
          break;
      }
      return point;
    }

    /// <summary>
    /// 0 is right, 2 up, 4 left, 6 down, odd codes the diagonals between them; other values leave
    /// the point unchanged.
    /// </summary>
    static Point getNextChainPointBy8ChainCode(Point point, int chainCode)
    {
      switch (chainCode)
      {
        case 0:
          point.X += 1;
          break;
        case 1:
          point.X += 1;
          point.Y -= 1;
          break;
        case 2:
          point.Y -= 1;
          break;
        case 3:
          point.X -= 1;
          point.Y -= 1;
          break;
        case 4:
          point.X -= 1;
          break;
        case 5:
          point.X -= 1;
          point.Y += 1;
          break;
        case 6:
          point.Y += 1;
          break;
        case 7:
          point.X += 1;
          point.Y += 1;
          break;
      }
      return point;
    }

    /// <summary>
    /// Inverse of getNextChainPointBy8ChainCode for the eight unit vectors.
    /// </summary>
    static int get8ChainCodeByVector(Point directionVector)
    {
      if (directionVector.X == 1 && directionVector.Y == 0) { return 0; }
      if (directionVector.X == 1 && directionVector.Y == -1) { return 1; }
      if (directionVector.X == 0 && directionVector.Y == -1) { return 2; }
      if (directionVector.X == -1 && directionVector.Y == -1) { return 3; }
      if (directionVector.X == -1 && directionVector.Y == 0) { return 4; }
      if (directionVector.X == -1 && directionVector.Y == 1) { return 5; }
      if (directionVector.X == 0 && directionVector.Y == 1) { return 6; }
      if (directionVector.X == 1 && directionVector.Y == 1) { return 7; }

      // Any other vector, including (0, 0), maps to 0.
      return 0;
    }
  }
}
