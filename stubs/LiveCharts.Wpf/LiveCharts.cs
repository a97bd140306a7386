// Stand-in for the LiveCharts, LiveCharts.Wpf and LiveCharts.Geared chart libraries, which no
// registry reached here serves. It holds only the members that MainWindow uses and is a plain
// renderer: each series is a polyline over its point indexes, the first Y axis' sections are
// horizontal lines, and each axis gets a few labels and its title. Zoom, hover, tooltip,
// animations and legend are kept as values only.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using LiveCharts.Wpf;

namespace LiveCharts
{
    public enum ZoomingOptions { X, Xy }

    public enum TooltipSelectionMode { OnlySender, SharedXValues }

    /// <summary>
    /// A series added with no Stroke takes the next colour of a small palette.
    /// </summary>
    public class SeriesCollection : ObservableCollection<LineSeries>
    {
        static readonly Brush[] Palette = { Brushes.DodgerBlue, Brushes.OrangeRed, Brushes.SeaGreen, Brushes.DarkOrchid, Brushes.Goldenrod };
        int nextColour;

        protected override void InsertItem(int index, LineSeries item)
        {
            if (item.Stroke == null)
                item.Stroke = Palette[nextColour++ % Palette.Length];
            base.InsertItem(index, item);
        }

        protected override void ClearItems()
        {
            nextColour = 0;
            base.ClearItems();
        }
    }
}

namespace LiveCharts.Geared
{
    /// <summary>
    /// A plain list in this stub, so adding points raises no change event and the chart redraws
    /// only when its series collection changes or WPF renders it again; in LiveCharts.Geared these
    /// values notify the chart themselves.
    /// </summary>
    public class GearedValues<T> : List<T> { }
}

namespace LiveCharts.Wpf
{
    public enum AxisPosition { LeftBottom, RightTop }

    public enum LegendLocation { None }

    public class LineSeries
    {
        public string Title { get; set; }
        public IEnumerable<double> Values { get; set; }
        /// <summary>
        /// LineSmoothness, Fill and PointGeometry are stored but never drawn here, because OnRender
        /// strokes straight segments only; LiveCharts by default draws smoothed lines with a filled
        /// area and point markers.
        /// </summary>
        public double LineSmoothness { get; set; }
        public double StrokeThickness { get; set; } = 1;
        public Brush Stroke { get; set; }
        public Brush Fill { get; set; }
        public Geometry PointGeometry { get; set; }
        public double Opacity { get; set; } = 1;
        public int ScalesYAt { get; set; }
    }

    public class AxisSection
    {
        public double Value { get; set; }
        public double StrokeThickness { get; set; }
        public Brush Stroke { get; set; }
    }

    public class DefaultTooltip : FrameworkElement
    {
        public TooltipSelectionMode SelectionMode { get; set; }
    }

    public class Axis : FrameworkElement
    {
        public static readonly DependencyProperty LabelFormatterProperty =
            DependencyProperty.Register("LabelFormatter", typeof(Func<double, string>), typeof(Axis));

        public Func<double, string> LabelFormatter
        {
            get { return (Func<double, string>)GetValue(LabelFormatterProperty); }
            set { SetValue(LabelFormatterProperty, value); }
        }
        public Brush Foreground { get; set; } = Brushes.Black;
        public AxisPosition Position { get; set; }
        /// <summary>NaN takes the limit from the data.</summary>
        public double MinValue { get; set; } = double.NaN;
        public double MaxValue { get; set; } = double.NaN;
        public List<AxisSection> Sections { get; } = new List<AxisSection>();
        public bool ShowLabels { get; set; } = true;
        public string Title { get; set; }
    }

    public class CartesianChart : FrameworkElement
    {
        const double Edge = 60;

        public static readonly DependencyProperty SeriesProperty = DependencyProperty.Register("Series",
            typeof(SeriesCollection), typeof(CartesianChart), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnSeriesChanged));
        public static readonly DependencyProperty ZoomProperty =
            DependencyProperty.Register("Zoom", typeof(ZoomingOptions), typeof(CartesianChart));
        public static readonly DependencyProperty HoverableProperty =
            DependencyProperty.Register("Hoverable", typeof(bool), typeof(CartesianChart));

        public SeriesCollection Series
        {
            get { return (SeriesCollection)GetValue(SeriesProperty); }
            set { SetValue(SeriesProperty, value); }
        }
        public ZoomingOptions Zoom
        {
            get { return (ZoomingOptions)GetValue(ZoomProperty); }
            set { SetValue(ZoomProperty, value); }
        }
        public bool Hoverable
        {
            get { return (bool)GetValue(HoverableProperty); }
            set { SetValue(HoverableProperty, value); }
        }
        public bool DisableAnimations { get; set; }
        public LegendLocation LegendLocation { get; set; }
        public List<Axis> AxisX { get; } = new List<Axis>();
        public List<Axis> AxisY { get; } = new List<Axis>();
        public FrameworkElement DataTooltip { get; set; } = new DefaultTooltip();

        public CartesianChart()
        {
            // The axes are not in the element tree, so they take the chart's DataContext here
            // for their bindings.
            DataContextChanged += (s, e) =>
            {
                foreach (var axis in AxisX.Concat(AxisY))
                    axis.DataContext = e.NewValue;
            };
        }

        static void OnSeriesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var chart = (CartesianChart)d;
            if (e.OldValue != null) ((SeriesCollection)e.OldValue).CollectionChanged -= chart.Redraw;
            if (e.NewValue != null) ((SeriesCollection)e.NewValue).CollectionChanged += chart.Redraw;
        }

        void Redraw(object sender, NotifyCollectionChangedEventArgs e)
        {
            InvalidateVisual();
        }

        /// <summary>
        /// The axis' own limits, or those of the values drawn against it where a limit is NaN.
        /// </summary>
        static void Range(Axis axis, IEnumerable<double> values, out double min, out double max)
        {
            var list = values.ToList();
            min = !double.IsNaN(axis.MinValue) ? axis.MinValue : list.Count > 0 ? list.Min() : 0;
            max = !double.IsNaN(axis.MaxValue) ? axis.MaxValue : list.Count > 0 ? list.Max() : 1;
            if (max <= min) max = min + 1;
        }

        protected override void OnRender(DrawingContext dc)
        {
            var series = Series == null ? new List<LineSeries>() : Series.Where(s => s.Values != null).ToList();
            var plot = new Rect(Edge, Edge / 3, Math.Max(1, ActualWidth - 2 * Edge), Math.Max(1, ActualHeight - Edge));
            double xMin = 0, xMax = 1;
            // This stub uses only the first X axis, while LiveCharts lets a series scale against
            // further X axes.
            if (AxisX.Count > 0)
                Range(AxisX[0], series.Select(s => (double)Math.Max(0, s.Values.Count() - 1)).Concat(new[] { 0.0 }), out xMin, out xMax);
            Func<double, double> toX = x => plot.Left + (x - xMin) / (xMax - xMin) * plot.Width;

            var yMins = new double[AxisY.Count];
            var yMaxs = new double[AxisY.Count];
            for (int a = 0; a < AxisY.Count; a++)
                Range(AxisY[a], series.Where(s => s.ScalesYAt == a).SelectMany(s => s.Values), out yMins[a], out yMaxs[a]);
            Func<int, double, double> toY = (a, y) => plot.Bottom - (y - yMins[a]) / (yMaxs[a] - yMins[a]) * plot.Height;

            dc.PushClip(new RectangleGeometry(plot));
            if (AxisY.Count > 0)
                foreach (var section in AxisY[0].Sections)
                    dc.DrawLine(new Pen(section.Stroke, section.StrokeThickness),
                        new Point(plot.Left, toY(0, section.Value)), new Point(plot.Right, toY(0, section.Value)));
            foreach (var s in series.Where(s => s.ScalesYAt < AxisY.Count))
            {
                var geometry = new StreamGeometry();
                using (var ctx = geometry.Open())
                {
                    int i = 0;
                    foreach (var y in s.Values)
                    {
                        var point = new Point(toX(i), toY(s.ScalesYAt, y));
                        if (i++ == 0) ctx.BeginFigure(point, false, false);
                        else ctx.LineTo(point, true, false);
                    }
                }
                dc.PushOpacity(s.Opacity);
                dc.DrawGeometry(null, new Pen(s.Stroke, s.StrokeThickness), geometry);
                dc.Pop();
            }
            dc.Pop();

            dc.DrawRectangle(null, new Pen(Brushes.Gray, 0.5), plot);
            for (int a = 0; a < AxisY.Count; a++)
            {
                bool right = AxisY[a].Position == AxisPosition.RightTop;
                double x = right ? plot.Right + 4 : 4;
                DrawLabels(dc, AxisY[a], yMins[a], yMaxs[a], v => new Point(x, toY(a, v) - 7));
                DrawText(dc, AxisY[a].Title, AxisY[a].Foreground, new Point(x, 0));
            }
            if (AxisX.Count > 0)
            {
                DrawLabels(dc, AxisX[0], xMin, xMax, v => new Point(toX(v) - 20, plot.Bottom + 4));
                DrawText(dc, AxisX[0].Title, AxisX[0].Foreground, new Point(plot.Left, plot.Bottom + 22));
            }
        }

        void DrawLabels(DrawingContext dc, Axis axis, double min, double max, Func<double, Point> at)
        {
            if (!axis.ShowLabels) return;
            // About four labels, on a step of 1, 2 or 5 times a power of ten.
            double raw = (max - min) / 4, power = Math.Pow(10, Math.Floor(Math.Log10(raw)));
            double step = power * (raw / power >= 5 ? 5 : raw / power >= 2 ? 2 : 1);
            for (long k = (long)Math.Ceiling(min / step); k * step <= max; k++)
            {
                double value = Math.Round(k * step, 10);
                string text = axis.LabelFormatter != null ? axis.LabelFormatter(value) : value.ToString("G4", CultureInfo.CurrentCulture);
                DrawText(dc, text, axis.Foreground, at(value));
            }
        }

        void DrawText(DrawingContext dc, string text, Brush brush, Point at)
        {
            if (string.IsNullOrEmpty(text)) return;
            dc.DrawText(new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface("Segoe UI"), 11, brush ?? Brushes.Black, VisualTreeHelper.GetDpi(this).PixelsPerDip), at);
        }
    }
}
