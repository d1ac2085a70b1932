/*
 * Lightens or darkens System.Drawing colors in HSL space. Tint and Shade convert the color with
 * RGB2HSL, move the lightness, adjust the saturation by half that move and rebuild the color with
 * HSL2RGB. Hue, saturation and lightness are fractions from 0 to 1, and each result has alpha 255.
 */
using System;
using System.Drawing;

namespace JALDATIX.Standard.Extensions
{
  public static class ColorExtensions
  {
    public static Color Tint(this Color color, float percent, bool absolute = false)
    {
      double h, s, l;

      RGB2HSL(new ColorRGB(color), out h, out s, out l);

      double newl;
      // set luminosity
      if (absolute)
      {
        // With absolute set, percent is the target lightness rather than an offset.
        newl = percent;
      }
      else
      {
        // normal computation
        newl = l + percent;
      }

      // check bounds
      if (newl > 1)
      {
        newl = 1;
      }

      // adjust saturation to match the newly computed luminosity
      double diff = Math.Abs(newl - l);
      // Saturation drops by half the lightness change and is floored at 0; e.g. l 0.4 tinted by
      // 0.3 becomes 0.7, taking 0.15 off saturation.
      s -= diff / 2;

      if (s < 0)
      {
        s = 0;
      }

      ColorRGB rgb = HSL2RGB(h, s, newl);
      return Color.FromArgb(255, rgb.R, rgb.G, rgb.B);
    }

    public static Color Shade(this Color color, float percent, bool absolute = false)
    {
      double h, s, l;

      RGB2HSL(new ColorRGB(color), out h, out s, out l);
      double newl;
      // set luminosity
      if (absolute)
      {
        newl = percent;
      }
      else
      {
        // normal computation
        newl = l - percent;
      }

      if (newl < 0)
      {
        newl = 0;
      }

      // adjust saturation to match the newly computed luminosity
      double diff = Math.Abs(newl - l);
      // Darkening adds half the lightness change to saturation, capped at 1.
      s += diff / 2;

      if (s > 1)
      {
        s = 1;
      }

      ColorRGB rgb = HSL2RGB(h, s, newl);
      return Color.FromArgb(255, rgb.R, rgb.G, rgb.B);
    }

    /// <summary>
    /// Holds red, green and blue only; alpha is not kept, so conversion back to Color gives 255.
    /// </summary>
    public struct ColorRGB
    {
      private byte r;
      private byte g;
      private byte b;

      public byte R { get => r; set => r = value; }
      public byte G { get => g; set => g = value; }
      public byte B { get => b; set => b = value; }

      public ColorRGB(Color value)
      {
        r = value.R;
        g = value.G;
        b = value.B;
      }

      public static implicit operator Color(ColorRGB rgb)
      {
        return Color.FromArgb(255, rgb.R, rgb.G, rgb.B);
      }

      public static explicit operator ColorRGB(Color c)
      {
        return new ColorRGB(c);
      }
    }

    public static ColorRGB HSL2RGB(double h, double sl, double l)
    {
      double r = l;
      double g = l;
      double b = l;
      double t;

      // t is the largest channel for this lightness and saturation, and p = 2l - t is the
      // smallest; when l is 0, t is 0 and the gray defaults stay.
      t = l <= 0.5d ? (l * (1.0 + sl)) : (l + sl - (l * sl));

      if (t > 0)
      {
        double p, q, tH, tR, tG, tB;
        int i;

        p = l + l - t;
        q = (t - p) / t;

        // i picks the sixth of the hue circle and tH the position inside it, so tG rises from p to
        // t and tB falls from t to p; e.g. h 0.25, s 1, l 0.5 gives i 1, tH 0.5, so r 0.5, g 1, b
        // 0.
        h *= 6;
        i = ((int)h);
        tH = h - i;
        tR = t * q * tH;
        tG = p + tR;
        tB = t - tR;

        switch (i)
        {
          case 0:
            r = t;
            g = tG;
            b = p;
            break;

          case 1:
            r = tB;
            g = t;
            b = p;
            break;

          case 2:
            r = p;
            g = t;
            b = tG;
            break;

          case 3:
            r = p;
            g = tB;
            b = t;
            break;

          case 4:
            r = tG;
            g = p;
            b = t;
            break;

          case 5:
            r = t;
            g = p;
            b = tB;
            break;
        }
      }
      // Convert.ToByte rounds halves to even, so 0.5 * 255 = 127.5 becomes 128.
      return new ColorRGB
      {
        R = Convert.ToByte(r * 255.0f),
        G = Convert.ToByte(g * 255.0f),
        B = Convert.ToByte(b * 255.0f)
      };
    }

    public static void RGB2HSL(ColorRGB rgb, out double h, out double s, out double l)
    {
      double r, g, b, v, m, vm, r2, g2, b2;
      h = 0;
      s = 0;
      l = 0;

      r = rgb.R / 255.0d;
      g = rgb.G / 255.0d;
      b = rgb.B / 255.0d;

      v = Math.Max(r, g);
      v = Math.Max(v, b);

      m = Math.Min(r, g);
      m = Math.Min(m, b);

      // Black returns at once with hue and saturation 0.
      if ((l = (m + v) / 2.0f) <= 0.0f)
      {
        return;
      }
      // A zero range means gray, which returns with hue 0.
      s = vm = v - m;
      if (s > 0.0f)
        s /= (l <= 0.5f) ? (v + m) : (2.0f - v - m);
      else
        return;

      // Each value is the channel's distance below the maximum over the range; e.g. pure green
      // gives r2 1 and h (1 + 1) / 6, about 0.333.
      r2 = (v - r) / vm;
      g2 = (v - g) / vm;
      b2 = (v - b) / vm;

      if (r == v)
        h = (g == m ? 5.0f + b2 : 1.0f - g2);
      else if (g == v)
        h = (b == m ? 1.0d + r2 : 3.0d - b2);
      else
        h = (r == m ? 3.0d + g2 : 5.0d - r2);

      h /= 6.0d;
    }
  }
}
