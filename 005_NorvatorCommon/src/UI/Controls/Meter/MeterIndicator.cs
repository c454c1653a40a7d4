/*
 * Holds one meter marker's value, visibility and colours, and raises a change notification only
 * when one of them actually changes. Draw maps Value linearly from the minimum..maximum range onto
 * the meter width. It paints a needle with a triangular foot at that x position, clipped to the
 * meter bounds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;

namespace Norvator.Common.UI.Controls.Meter
{
  public class MeterIndicator : INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;
    protected virtual void OnPropertyChanged(string name)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
    /// <summary>
    /// Returns false and raises nothing when the value is equal; otherwise it stores the value and
    /// notifies under the calling property's name.
    /// </summary>
    protected bool SetField<T>(ref T field, T value, [CallerMemberName] string name = null)
    {
      if (EqualityComparer<T>.Default.Equals(field, value))
      {
        return false;
      }
      else
      {
        field = value;
        OnPropertyChanged(name);
        return true;
      }
    }

    private bool visible = true;
    public bool Visible
    {
      get => visible;
      set => SetField(ref visible, value);
    }

    private double value = 0;
    public double Value
    {
      get => value;
      set => SetField(ref this.value, value);
    }

    private Color color = Color.White;
    public Color Color
    {
      get => color;
      internal set => SetField(ref color, value);
    }

    private Color stroke = Color.White;
    public Color Stroke
    {
      get => stroke;
      internal set => SetField(ref stroke, value);
    }

    public void Draw(Graphics g, Rectangle meterBounds, double minimum, double maximum)
    {
      if (!Visible) return;
      g.SetClip(meterBounds);
      g.SmoothingMode = SmoothingMode.HighQuality;
      g.PixelOffsetMode = PixelOffsetMode.HighQuality;
      float Top = meterBounds.Top + 1;
      float Bottom = meterBounds.Bottom - 1;
      float Left = meterBounds.Left;
      // The foot is 55% of the inner height (the bounds minus one pixel at top and bottom).
      float H = (Bottom - Top) * 0.55f;
      float w = 1;
      // Example: width 200, range 0..100, value 25 gives X = 50; values outside the range land
      // outside the bounds and are clipped away.
      float X = (float)(meterBounds.Width * (this.value - minimum) / (maximum - minimum));
      var points = new PointF[8];
      var angleBottomLengthMinusHalf = (float)(H * Math.Sqrt(2) / 2);
      // The outline runs from the foot's base left, up the shaft's left side, across the top, down
      // the right side and back, so the shaft is 2w+1 = 3 pixels wide.
      points[0] = new PointF(Left + X, Bottom);
      points[1] = new PointF(Left + X - H / 2, Bottom);
      points[2] = new PointF(Left + X - w, Bottom - angleBottomLengthMinusHalf);
      points[3] = new PointF(Left + X - w, Top);
      points[4] = new PointF(Left + X + w + 1, Top);
      points[5] = new PointF(Left + X + w + 1, Bottom - angleBottomLengthMinusHalf);
      points[6] = new PointF(Left + X + H / 2 + 1, Bottom);
      points[7] = new PointF(Left + X, Bottom);
      if (Color != Color.Transparent)
      {
        using (var B = new SolidBrush(Color))
        {
          g.FillPolygon(B, points);
        }
      }
      if (Stroke != Color.Transparent)
      {
        using (var P = new Pen(Stroke))
        {
          P.Width = 1;
          P.Alignment = PenAlignment.Inset;
          g.DrawPolygon(P, points);
        }
      }
      // ResetClip clears clipping entirely, so later drawing on this Graphics is not confined to
      // the meter.
      g.ResetClip();
    }

  }
}
