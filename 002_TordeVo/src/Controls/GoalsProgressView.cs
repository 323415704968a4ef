/*
 * Draws a circular progress gauge for a selected goal onto a SkiaSharp surface. Each time the
 * surface paints, the handler stores the event arguments and calls DrawGauge, which reads
 * everything from Config: the goal's steps, the pending and current match counts, and the view
 * geometry. FillGaugeToValueAnimated changes those counts over time and invalidates the surface on
 * each tick, so every animation frame is a full redraw. Match counts become arc angles through
 * Normalize, where 0 matches maps to the start of the arc and the goal's highest step maps to the
 * full sweep.
 */
using System.Diagnostics.Metrics;
using TordeVo.AppConfig;
using TordeVo.Helpers;
using TordeVo.Models;
using SkiaSharp;
using SkiaSharp.Views.Maui;
using SkiaSharp.Views.Maui.Controls;
using static TordeVo.Controls.GoalsProgressViewConfig;
using LayoutOptions = Microsoft.Maui.Controls.LayoutOptions;
using SKPaint = TordeVo.Helpers.SKTextPaint;

namespace TordeVo.Controls;

/// <summary>
/// Shared state for one gauge. The animation writes the match counts here, and DrawGauge reads them
/// on every repaint.
/// </summary>
public class GoalsProgressConfig
{
    /// <summary>
    /// These are doubles, not ints, because the animation callbacks write fractional in-between
    /// values into them.
    /// </summary>
    public double CurrentMatchesCount = 0;
    public double PendingMatchesCount = 0;
    /// <summary>
    /// This is the top of the scale. Steps are not assumed to be sorted, so the largest step's
    /// Matches is used, or 0 when there are no steps.
    /// </summary>
    public int GoalMatchesCount => SelectedGoal.Steps.Any() ? SelectedGoal.Steps.Max(x => x.Matches) : 0;
    /// <summary>
    /// Takes the last match in list order, so with unsorted steps this is not necessarily the
    /// highest step reached. It is null when no step's Matches is at or below the current count.
    /// </summary>
    public GoalStep LastStepCompleted => SelectedGoal.Steps.Where(x => x.Matches <= CurrentMatchesCount).LastOrDefault();
    public int StepsCount => SelectedGoal.Steps.Count();
    public GoalsProgressViewConfig View { get; set; }
    public Goal SelectedGoal { get; set; }
    public bool Debug { get; set; }

    /// <summary>
    /// A fixed culture rather than the device's culture, so the bonus total in the legend always
    /// uses this culture's number format.
    /// </summary>
    public System.Globalization.CultureInfo CurrentCulture = System.Globalization.CultureInfo.GetCultureInfo("pt-BR");

    public double DeviceDensity = 1.0;
    public double Scale = 1.0;

    /// <summary>
    /// Device size passed to ProgressUtils.setDevice together with the surface size at the start of
    /// each draw.
    /// </summary>
    internal double DeviceWidth;
    internal double DeviceHeight;

    public ProgressUtils ProgressUtils = new ProgressUtils();

    public GoalsProgressConfig()
    {
        View = new GoalsProgressViewConfig();
    }
}

/// <summary>
/// Design values for the gauge geometry. Lengths go through ProgressUtils' getFactoredWidth or
/// getFactoredHeight before drawing.
/// </summary>
public class GoalsProgressViewConfig
{
    /// <summary>
    /// These static fields are shared by every gauge instance, so changing one affects all of them.
    /// </summary>
    public class Fonts
    {
        public static int StepCountSize = 35;
        public static int StepValueSize = 30;
    }

    public class Colors
    {
        public static SKColor PrisaviaPurple = SKColor.Parse("#6113B1");
        public static SKColor PrisaviaGreen = SKColor.Parse("#00eb01");
        public static SKColor PrisaviaDarkGreen = SKColor.Parse("#00b04c");
    }

    /// <summary>
    /// The label boxes sit at this fraction of the ring radius and move inward as the ring gets
    /// thicker. With GaugeWidth 35 the value is 0.78 - 35/1080 ≈ 0.748.
    /// </summary>
    public float BoxStepValueOffset => 0.78f - (GaugeWidth / 1080f);

    /// <summary>
    /// Pushes the circle down far enough that the stroke at the top of the ring is not clipped.
    /// With the defaults this is 35 + 0 + 10 = 45 design units.
    /// </summary>
    public int PaddingTop => this.GaugeWidth + this.StepCircleRadius + 10;

    public int Side { get; set; } = 500;

    /// <summary>
    /// These are SkiaSharp arc angles in degrees, measured clockwise from the positive X axis.
    /// EndAngle is passed as the sweep, not an end angle. The arc starts at -260 (the same as 100,
    /// just past straight down) and sweeps 340 to 440 (the same as 80). That leaves a 20-degree gap
    /// centred on the bottom of the circle.
    /// </summary>
    public int StartAngle = -260;
    public int EndAngle = 340;

    public int GaugeWidth = 35;
    public int GaugeFillWidth = 30;
    /// <summary>
    /// Passed to DrawCircle without scaling, so this is in raw canvas pixels. Zero turns off the
    /// dots between steps.
    /// </summary>
    public int DotBetweenStepsRadius = 3;
    public int StepCircleRadius;
    public bool ShowDotBetweenStepsOnCompleted = true;
}

public partial class GoalsProgressView : ContentView
{
    public GoalsProgressConfig Config { get; set; }

    public GoalsProgressView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Requests a repaint. The surface then raises its paint event and DrawGauge runs again. If the
    /// canvas is null, nothing happens.
    /// </summary>
    public void Invalidate()
    {
        SkCanvas?.InvalidateSurface();
    }

    /// <summary>
    /// Runs two animations in sequence, each starting from 0. First PendingMatchesCount rises to
    /// the pending value over 500 ms with cubic easing. When that finishes, CurrentMatchesCount
    /// rises linearly to the confirmed value, so the confirmed arc grows over an already full
    /// pending arc.
    /// </summary>
    public async void FillGaugeToValueAnimated(int pendingMatchesCount, int confirmedMatchesCount)
    {
        var animation = new Animation(v =>
        {
            Config.PendingMatchesCount = v;
            Invalidate();
        }, 0, pendingMatchesCount);

        animation.Commit(this, "FillGauge", length: 500, easing: Easing.CubicOut, finished: (d, b) =>
        {
            var animation = new Animation(v =>
            {
                Config.CurrentMatchesCount = v;
                Invalidate();
            }, 0, confirmedMatchesCount);
            animation.Commit(this, "FillGauge", length: 500, easing: Easing.Linear);
        });
    }

    /// <summary>
    /// Maps a value linearly from one range onto another. For example, 5 matches in 0..10 mapped to
    /// 0..340 gives 0 + 5 * 340 / 10 = 170 degrees.
    /// </summary>
    double Normalize(double value, double minValue, double maxValue, double newMin, double newMax)
    {
        return newMin + (value - minValue) * (newMax - newMin) / (maxValue - minValue);
    }

    /// <summary>
    /// Holds the last paint event's arguments. DrawGauge reads the surface and its size from here,
    /// so it has to run only after OnPaintSurface has set this field.
    /// </summary>
    SKPaintSurfaceEventArgs args;

    /// <summary>
    /// Repaints the whole gauge from scratch. Later layers cover earlier ones, in this order:
    /// background fill, track, pending arc, confirmed arc, step numbers, label boxes and dots,
    /// lighter dots, legend.
    /// </summary>
    public void DrawGauge()
    {

        // With no goal there is nothing to measure against, so the previous frame stays on the
        // surface.
        if (Config?.SelectedGoal == null)
            return;

        var info = args.Info;

        var canvas = args.Surface.Canvas;

        // Must run before any getFactoredHeight or getFactoredWidth call below, so that scaling
        // uses this surface's pixel size.
        this.Config.ProgressUtils.setDevice(info.Height, info.Width, (float)this.Config.DeviceHeight, (float)this.Config.DeviceWidth);


        canvas.Clear();

        // Both counts share the same 0..GoalMatchesCount scale. Arcs and step highlighting can
        // therefore compare angles directly: a step counts as reached when its angle is at or
        // below step.
        var step = this.Normalize(Config.CurrentMatchesCount, 0, Config.GoalMatchesCount, 0, Config.View.EndAngle);
        var step_pending = this.Normalize(Config.PendingMatchesCount, 0, Config.GoalMatchesCount, 0, Config.View.EndAngle);

        var s_paddingTop = this.Config.ProgressUtils.getFactoredHeight(Config.View.PaddingTop);

        var centerX = info.Width / 2;
        // The bounding square is 2*side wide, centred horizontally, with its top at the padding.
        // The circle's radius therefore equals side and its centre is at (centerX, side +
        // padding).
        var side = this.Config.ProgressUtils.getFactoredHeight(Config.View.Side);
        var left = (int)(centerX - (side));
		var top = (int)((side - side) + s_paddingTop);
		var right = (int)(centerX + (side));
		var bottom = (int)((side + side) + s_paddingTop);

        var fillPaint = new SKPaint
        {
            Style = SKPaintStyle.Fill,
            Color = this.BackgroundColor.ToSKColor(),
        };

        var backgroundPaint = new SKPaint
        {
            Style = SKPaintStyle.Fill,
            Color = SKColor.Parse("#333"),
            IsAntialias = true,
        };

        var backgroundPaint2 = new SKPaint
        {
            Style = SKPaintStyle.Fill,
            Color = SKColor.Parse("#AAA"),
            IsAntialias = true,
        };

        var gaugePaint = new SKPaint
        {
            Style = SKPaintStyle.Stroke,
            Color = SKColor.Parse("#101010"),
            StrokeWidth = this.Config.ProgressUtils.getFactoredWidth(this.Config.View.GaugeWidth),
            StrokeCap = SKStrokeCap.Round,
            IsAntialias = true,
        };

        // Two fill colours: gaugeFillPaint for the confirmed arc and gaugeFillPaint2 for the
        // pending arc. The fill stroke is narrower than the track (30 versus 35 design units), so
        // a rim of the dark track shows on both sides.
        var gaugeFillPaint = new SKPaint
        {
            Style = SKPaintStyle.Stroke,
            Color = GoalsProgressViewConfig.Colors.PrisaviaPurple,
            StrokeWidth = this.Config.ProgressUtils.getFactoredWidth(this.Config.View.GaugeFillWidth),
            StrokeCap = SKStrokeCap.Round,
            IsAntialias = true
        };

        var gaugeFillPaint2 = new SKPaint
        {
            Style = SKPaintStyle.Stroke,
            Color = TordeVo.AppConfig.PrisaviaSettings.AppColors.Color5.ToSKColor(),
            StrokeWidth = this.Config.ProgressUtils.getFactoredWidth(this.Config.View.GaugeFillWidth),
            StrokeCap = SKStrokeCap.Round,
            IsAntialias = true
        };

        var GaugeFill3Paint = new SKPaint
        {
            Style = SKPaintStyle.Stroke,
            Color = SKColor.Parse("#e0dfdf"),
            StrokeWidth = this.Config.ProgressUtils.getFactoredWidth(this.Config.View.GaugeWidth),
            StrokeCap = SKStrokeCap.Round,
            IsAntialias = true
        };


        var fontStandard = SKTypeface.FromFamilyName(
            "Arial",
            SKFontStyleWeight.Normal,
            SKFontStyleWidth.Normal,
            SKFontStyleSlant.Upright);

        var fontBolder = SKTypeface.FromFamilyName(
            "Arial",
            SKFontStyleWeight.Bold,
            SKFontStyleWidth.Normal,
            SKFontStyleSlant.Upright);

        // Paints ending in 2 mark steps already reached, and paints ending in 1 mark steps not yet
        // reached. Each step loop picks between them by comparing angles.
        var stepLabelPaint1 = new SKPaint
        {
            Style = SKPaintStyle.Fill,
            IsAntialias = true,
            Color = SKColor.Parse("#BBB"),
            TextAlign = SKTextAlign.Center,
            TextSize = this.Config.ProgressUtils.getFactoredHeight(GoalsProgressViewConfig.Fonts.StepCountSize),
            Typeface = fontStandard,
        };

        var stepLabelPaint2 = new SKPaint
        {
            Style = SKPaintStyle.Fill,
            IsAntialias = true,
            Color = SKColor.Parse("#FFFFFF"),
            TextAlign = SKTextAlign.Center,
            TextSize = this.Config.ProgressUtils.getFactoredHeight(GoalsProgressViewConfig.Fonts.StepCountSize),
            Typeface = fontBolder,
        };

        var stepValuePaint1 = new SKPaint
        {
            Style = SKPaintStyle.Fill,
            IsAntialias = true,
            Color = SKColor.Parse("#AAAAAA"),
            TextAlign = SKTextAlign.Center,
            TextSize = this.Config.ProgressUtils.getFactoredHeight(GoalsProgressViewConfig.Fonts.StepValueSize),
            Typeface = fontStandard,
        };
        var stepValuePaint2 = new SKPaint
        {
            Style = SKPaintStyle.Fill,
            IsAntialias = true,
            Color = SKColor.Parse("#FFFFFF"),
            TextAlign = SKTextAlign.Center,
            TextSize = this.Config.ProgressUtils.getFactoredHeight(GoalsProgressViewConfig.Fonts.StepValueSize),
            Typeface = fontStandard,
        };


        // The label box background turns from grey to dark green once its step is reached.
        var boxBackground1 = new SKPaint
        {
            Style = SKPaintStyle.Fill,
            IsAntialias = true,
            Color = SKColor.Parse("#333")
        };

        var boxBackground2 = new SKPaint
        {
            Style = SKPaintStyle.Fill,
            IsAntialias = true,
            Color = GoalsProgressViewConfig.Colors.PrisaviaDarkGreen,
        };
        var debugPaint = new SKPaint
        {
            Style = SKPaintStyle.Stroke,
            StrokeWidth = 5,
            StrokeCap = SKStrokeCap.Round,
            IsAntialias = true,
            Color = SKColor.Parse("#FF0000"),
        };

        var rect = new SKRect(left, top, right, bottom);

        canvas.DrawPaint(fillPaint);

        var path = new SKPath();
        // The full track is drawn first so the progress arcs are painted on top of it.
        path.AddArc(rect, Config.View.StartAngle, Config.View.EndAngle);
        canvas.DrawPath(path, gaugePaint);

        // The rect is square, so half its width is both the circle's radius and the offset from
        // its corner to its centre.
        var width = rect.Right - rect.Left;
        var radius = width / 2;

        var center = new SKPoint()
        {
            X = rect.Left + radius,
            Y = rect.Top + radius,
        };

        var containerValueRadius = radius * this.Config.View.BoxStepValueOffset;

        #region Fill Gauge
        // The pending arc is drawn before the confirmed arc. Where the two overlap, the confirmed
        // colour wins, and only the pending amount beyond the confirmed one stays visible.
        var path2 = new SKPath();
        path2.AddArc(rect, Config.View.StartAngle, (float)step_pending);
        canvas.DrawPath(path2, gaugeFillPaint2);

        var path3 = new SKPath();
        path3.AddArc(rect, Config.View.StartAngle, (float)step);
        canvas.DrawPath(path3, gaugeFillPaint);
        #endregion

        #region Steps

        // Visits every whole match count from 0 to the goal. Only the counts that match a step get
        // a number drawn on the ring.
        for (int i = 0; i <= this.Config.GoalMatchesCount; i++)
        {
            var stepByValue = this.Normalize(i, 0, Config.GoalMatchesCount, 0, Config.View.EndAngle);
            // Converts the step's sweep into an absolute angle in radians. For example, with a
            // goal of 10, i = 5 gives -260 + 170 = -90 degrees, which is the top of the circle.
            var angleInRadians = Math.PI * (Config.View.StartAngle + stepByValue) / 180;
            var stepCircleX = center.X + (float)(radius * Math.Cos(angleInRadians));
            var stepCircleY = center.Y + (float)(radius * Math.Sin(angleInRadians));

            // If several steps share the same Matches, only the first one is drawn.
            var goalStep = Config.SelectedGoal.Steps.FirstOrDefault(x => x.Matches == i);

            if (goalStep != null)
            {
                var matches = $"{goalStep.Matches}";

                var paint = stepByValue <= step ? stepLabelPaint2 : stepLabelPaint1;

                var matchesWidth = (paint.MeasureText(matches) / 2);

                paint.GetFontMetrics(out var metrics);
                var descend = metrics.Top;
                var ascend = metrics.Bottom;

                float textHeight = ascend + descend;

                var textWidth = paint.MeasureText(matches);


                // The number is centre-aligned on the ring point, with its baseline lowered by 10
                // scaled units so it sits over the stroke.
                canvas.DrawText(matches, stepCircleX, stepCircleY + this.Config.ProgressUtils.getFactoredHeight(10), paint);
            }
        }

        // The second pass draws the label boxes inside the ring and dark dots on the ring at
        // counts that have no step.
        for (int i = 0; i <= this.Config.GoalMatchesCount; i++)
        {
            var stepByValue = this.Normalize(i, 0, Config.GoalMatchesCount, 0, Config.View.EndAngle);
            var angleInRadians = Math.PI * (Config.View.StartAngle + stepByValue) / 180;

            var stepCircleX = center.X + (float)(radius * Math.Cos(angleInRadians));
            var stepCircleY = center.Y + (float)(radius * Math.Sin(angleInRadians));

            var goalStep = Config.SelectedGoal.Steps.FirstOrDefault(x => x.Matches == i);
            

            if (goalStep != null)
            {
                string label = goalStep.Label;

                var matches = goalStep.Matches;

                // Only step positions move to the inner radius. Gap positions keep the ring
                // coordinates for the dot drawn below.
                stepCircleX = center.X + (float)(containerValueRadius * Math.Cos(angleInRadians));
                stepCircleY = center.Y + (float)(containerValueRadius * Math.Sin(angleInRadians));
                // A step at 0 matches gets a number on the ring but no label box.
                if (goalStep.Matches > 0)
                {
                    var paint = stepByValue <= step ? stepValuePaint2 : stepValuePaint1;

                    var textBounds = new SKRect();

                    // The bounds come back relative to the text origin. Shifting them left by half
                    // their width lines them up with the centre-aligned text drawn at the same
                    // point.
                    var textWidth = paint.MeasureText(label, ref textBounds);

                    var matchesWidth = textBounds.Width / 2;

                    paint.GetFontMetrics(out var metrics);
                    var descend = metrics.XHeight;
                    var ascend = textBounds.Height;

                    float textHeight = ascend + descend;

                    var boxRect = textBounds;
                    boxRect.Offset(stepCircleX - matchesWidth, stepCircleY);
                    // Adds 10 by 7 scaled units of padding around the text before drawing the
                    // rounded box behind it.
                    boxRect.Inflate(this.Config.ProgressUtils.getFactoredWidth(10), this.Config.ProgressUtils.getFactoredWidth(7));
                    canvas.DrawRoundRect(boxRect, this.Config.ProgressUtils.getFactoredWidth(12), this.Config.ProgressUtils.getFactoredWidth(12), stepByValue <= step ? boxBackground2 : boxBackground1);

                    canvas.DrawText(label, stepCircleX, stepCircleY, paint);
                    // Debug aid: draws a line from roughly the legend area to each label box's
                    // anchor point.
                    if (Config.Debug)
                        canvas.DrawLine(centerX, side + Config.ProgressUtils.getFactoredWidth(Config.View.GaugeWidth), stepCircleX, stepCircleY, debugPaint);
                }
            }

            // Gap positions get a dark dot sized in raw pixels.
            if (goalStep == null && Config.View.DotBetweenStepsRadius > 0)
                canvas.DrawCircle(stepCircleX, stepCircleY, Config.View.DotBetweenStepsRadius, backgroundPaint);
        }

        // The third pass draws lighter dots at the same ring positions as the dark ones. When
        // enabled, they cover every gap dot no matter how far the progress has gone.
        for (int i = 0; i <= this.Config.GoalMatchesCount; i++)
        {
            var stepByValue = this.Normalize(i, 0, Config.GoalMatchesCount, 0, Config.View.EndAngle);
            var angleInRadians = Math.PI * (Config.View.StartAngle + stepByValue) / 180;
            var stepCircleX = center.X + (float)(radius * Math.Cos(angleInRadians));
            var stepCircleY = center.Y + (float)(radius * Math.Sin(angleInRadians));


            var goalStep = Config.SelectedGoal.Steps.FirstOrDefault(x => x.Matches == i);

            if (goalStep == null)
            {
                if (Config.View.DotBetweenStepsRadius > 0 && Config.View.ShowDotBetweenStepsOnCompleted)
                    canvas.DrawCircle(stepCircleX, stepCircleY, Config.View.DotBetweenStepsRadius, backgroundPaint2);
            }
        }
        #endregion

        #region Legend
        // The large central text shows the current count truncated to a whole number, so during
        // the animation it counts up in whole steps.
        using (var f = new SKPaint())
        {
            f.Style = SKPaintStyle.Fill;
            f.IsAntialias = true;
            f.Color = SKColor.Parse("#FFFFFF");
            f.TextAlign = SKTextAlign.Center;
            f.TextSize = this.Config.ProgressUtils.getFactoredHeight(80);
            f.Typeface = fontBolder;

            var currentMatches = (int)Config.CurrentMatchesCount;
            // Appends an "s" unless the count is exactly 1.
            var contentText = $"{currentMatches} jogo{(currentMatches == 1 ? "" : "s")}";

            // The baseline is at y = side, which is just above the circle's centre (side +
            // padding), so the text sits in the upper middle of the ring.
            canvas.DrawText(contentText, centerX, side, f);
        }

        using (var f = new SKPaint())
        {
            f.Style = SKPaintStyle.Fill;
            f.IsAntialias = true;
            f.Color = GoalsProgressViewConfig.Colors.PrisaviaDarkGreen;
            f.TextAlign = SKTextAlign.Center;
            f.TextSize = this.Config.ProgressUtils.getFactoredHeight(40);
            f.Typeface = fontBolder;

            // The bonus line appears only after at least one step has been reached.
            if(Config.LastStepCompleted != null)
            {
                string stepMatches = "";
                // For non-level goals, sums Value over every step reached so far, not just the
                // last one, and formats it with two decimals in the fixed culture.
                if (Config.SelectedGoal.StepValueType == Models.StepValueTypeEnum.Level)
                    stepMatches = $"{Config.LastStepCompleted.Label}";
                else
                    stepMatches = $"R$ {Config.SelectedGoal.Steps.Where(x => x.Matches <= Config.CurrentMatchesCount).Sum(x => x.Value).ToString("0.00", Config.CurrentCulture)}";

                if (Config.SelectedGoal.StepValueType != Models.StepValueTypeEnum.Level)
                    canvas.DrawText(stepMatches + " de bônus", centerX, side + Config.ProgressUtils.getFactoredHeight(70), f);
            }
        }

        #endregion
    }

    /// <summary>
    /// Paint event handler for the Skia canvas. It stores the arguments first, because DrawGauge
    /// reads the surface and its size from the field.
    /// </summary>
    private void OnPaintSurface(object sender, SKPaintSurfaceEventArgs eventArgs)
    {
        this.args = eventArgs;

        DrawGauge();
    }

}
