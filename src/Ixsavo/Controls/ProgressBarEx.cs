/*
 * Draws a Windows Forms progress bar itself, with a gradient fill, a choice of border and centred
 * text. Value is clamped to the range between Minimum and Maximum. SetValue stores it on the UI
 * thread, using Invoke when called from another thread, and repaints only once the value has moved
 * at least PaintProgressStep since the last repaint. OnPaint draws the fill first, then the
 * border, then the text, so border and text lie on top. The fill's size comes from ValuePercent
 * and ProgressDirection, its gradient span from FillStyle, and its outline from the border style.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Ixsavo.Controls
{
    /// <summary>
    /// 扩展的进度条
    /// </summary>
    public class ProgressBarEx : Control, IDisposable
    {
        /// <summary>
        /// 缺省构造入数
        /// </summary>
        public ProgressBarEx()
        {
            // ForeColor becomes the brush colour for the text in PaintText.
            ForeColor = Color.Black;

            //去掉控件闪烁部分
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            // The whole control is redrawn on resize, since the fill is sized from the client
            // area.
            SetStyle(ControlStyles.ResizeRedraw, true);
            // Lets BackColor be set to a transparent colour.
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }

        #region 公有属性，事件

        private FillStyleEnum fillStyle;
        private float maximum = 100.0f;
        private float minimum = 0.0f;
        private Color startColor = Color.FromArgb(0, 192, 0);
        private Color endColor = Color.FromArgb(255, 255, 128);
        private Color borderColor = Color.FromArgb(104, 104, 104);
        private LinearGradientMode lineGradientModu = LinearGradientMode.Horizontal;
        private ProgressDirectionEnum progressDirection = ProgressDirectionEnum.Horizontal;
        private BorderStyles borderStyle = BorderStyles.XPBorder;

        /// <summary>
        /// 进度条的值变化时通知
        /// </summary>
        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
        public ProgressValueChangedEventHandler ValueChanged;

        /// <summary>
        /// 进度数值
        /// </summary>        
        [Browsable(true)]
        public float Value
        {
            get { return GetValue(); }
            set
            {
                // For example, with Minimum 0 and Maximum 100, setting 130 stores 100 and setting
                // -5 stores 0.
                if (value < minimum)
                    value = minimum;
                if (value > maximum)
                    value = maximum;

                SetValue(value);

                // Raised every time the setter runs, even when the value did not change, with the
                // clamped value, on the caller's thread rather than the UI thread.
                if (ValueChanged != null)
                    ValueChanged(this, value);
            }
        }

        /// <summary>
        /// 文本内容
        /// </summary>
        [Browsable(true)]
        public string Text
        {
            // Hides the base Text so that reads and writes go through GetText and SetText, which
            // run on the UI thread.
            get { return GetText(); }
            set { SetText(value); }
        }

        /// <summary>
        /// 边框样式
        /// </summary>
        [Browsable(true), Description("边框样式")]
        public BorderStyles BorderSytle
        {
            get { return borderStyle; }
            set
            {
                // Repaints only when the style actually changes.
                if (value != borderStyle)
                {
                    borderStyle = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// 最大值
        /// </summary>
        [Browsable(true), Description("最大值")]
        public float Maximum
        {
            get { return maximum; }
            set
            {
                // Maximum must stay strictly above minimum; an equal value throws as well.
                if (value <= minimum)
                    throw new System.OverflowException("最大值必须大于最小值");
                // A value above the new Maximum is cut to it directly, with no repaint and no
                // ValueChanged. With value 80, setting Maximum to 50 makes value 50.
                if (this.value > value)
                    this.value = value;
                maximum = value;
            }
        }

        /// <summary>
        /// 最小值
        /// </summary>
        [Browsable(true), Description("最小值")]
        public float Minimum
        {
            get { return minimum; }
            set
            {
                // Minimum must stay strictly below maximum. A value below the new minimum is
                // raised to it the same way, without repaint or notification.
                if (value >= maximum)
                    throw new System.OverflowException("最小值必须大小于最大值");
                if (this.value < value)
                    this.value = value;
                minimum = value;
            }
        }

        /// <summary>
        /// 起始颜色
        /// </summary>
        [Browsable(true), Description("进度的起始颜色")]
        public Color StartColor
        {
            get { return startColor; }
            set
            {
                startColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// 结束颜色
        /// </summary>
        [Browsable(true), Description("进度的结束颜色")]
        public Color EndColor
        {
            get { return endColor; }
            set
            {
                endColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// 渐变模式
        /// </summary>
        [Browsable(true), Description("进度颜色的渐变样式")]
        public LinearGradientMode LineGradientModu
        {
            get { return lineGradientModu; }
            set
            {
                lineGradientModu = value;
                Invalidate();
            }
        }

        /// <summary>
        /// 进度方向
        /// </summary>
        [Browsable(true), Description("进度方向")]
        public ProgressDirectionEnum ProgressDirection
        {
            get { return progressDirection; }
            set
            {
                progressDirection = value;
                Invalidate();
            }
        }

        /// <summary>
        /// 填充模式
        /// </summary>
        [Browsable(true), Description("进度颜色的填充样式")]
        public FillStyleEnum FillStyle
        {
            get { return fillStyle; }
            set
            {
                fillStyle = value;
                Invalidate();
            }
        }

        /// <summary>
        /// 当前进度的百分比例
        /// </summary>
        [Browsable(true), Description("获取当前进度百分比")]
        public float ValuePercent
        {
            // A fraction from 0 to 1, not a number out of 100. With Minimum 0, Maximum 200 and
            // value 50 it gives 0.25.
            get { return (value - minimum) / (maximum - minimum); }
        }

        /// <summary>
        /// 边框颜色
        /// </summary>
        [Browsable(true), Description("边框颜色")]
        public Color BorderColor
        {
            get { return borderColor; }
            set
            {
                if (borderColor != value)
                {
                    borderColor = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// 重绘差异值
        /// </summary>
        [Browsable(true), Description("当值(Value)变化达到或者超过这个值时将调整进度条位置")]
        public float PaintProgressStep
        {
            get { return paintProgressStep; }
            // Measured in Value units, not percent, so its effect depends on the range between
            // Minimum and Maximum.
            set { paintProgressStep = value; }
        }

        #endregion

        #region 私有变量

        /// <summary>
        /// The starting value, 20, lies inside the default range of 0 to 100.
        /// </summary>
        private float value = 20.0f;
        /// <summary>
        /// The value at the last repaint SetValue caused; later changes are measured against it.
        /// </summary>
        private float lastPaintProgressValue = 0f;
        private float paintProgressStep = 0.1f;
        /// <summary>
        /// Makes Dispose(bool) run its work only once.
        /// </summary>
        private bool disposed = false;

        #endregion

        #region 公用方法

        /// <summary>
        /// 释放
        /// </summary>
        /// <param name="disposing"></param>
        protected void Dispose(bool disposing)
        {
            // Runs once: releases the base control, marks the instance disposed and stops the
            // finalizer from running later.
            if (disposed == false)
            {
                if (disposing)
                {
                }
                base.Dispose(disposing);

                disposed = true;
                GC.SuppressFinalize(this);
            }
        }
        /// <summary>
        /// 析构
        /// </summary>
        ~ProgressBarEx()
        {
            // The finalizer path passes false, so only the base class's unmanaged cleanup runs.
            Dispose(false);
        }

        /// <summary>
        /// IDisposable的Dispose中的真正实现
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        #endregion

        #region 重写事件

        protected override void OnPaint(PaintEventArgs e)
        {
            // The order matters: the border and text are drawn over the fill.
            PaintProgress(e.Graphics);
            PaintBorder(e.Graphics);
            PaintText(e.Graphics);
        }

        #endregion

        #region Paint

        protected virtual void PaintBorder(Graphics g)
        {
            // Border styles not listed here draw no border.
            switch (borderStyle)
            {
                case BorderStyles.Fixed3D:
                    Paint3DBorder(g);
                    break;
                case BorderStyles.FixedSingle:
                    PaintSingleBorder(g);
                    break;
                case BorderStyles.XPBorder:
                    PaintXPBorder(g);
                    break;
            }
        }
        private void Paint3DBorder(Graphics g)
        {
            // Pens.White is 1 pixel wide, so the lines run along the outer edge. Dark grey at top
            // and left and white at bottom and right make the bar look sunken.
            int borderWidth = (int)Pens.White.Width;
            g.DrawLine(Pens.DarkGray, new Point(ClientRectangle.Left, ClientRectangle.Top), new Point(ClientRectangle.Width - borderWidth, ClientRectangle.Top));
            g.DrawLine(Pens.DarkGray, new Point(ClientRectangle.Left, ClientRectangle.Top), new Point(ClientRectangle.Left, ClientRectangle.Height - borderWidth));
            g.DrawLine(Pens.White, new Point(ClientRectangle.Left, ClientRectangle.Height - borderWidth), new Point(ClientRectangle.Width - borderWidth, ClientRectangle.Height - borderWidth));
            g.DrawLine(Pens.White, new Point(ClientRectangle.Width - borderWidth, ClientRectangle.Top), new Point(ClientRectangle.Width - borderWidth, ClientRectangle.Height - borderWidth));
        }
        private void PaintSingleBorder(Graphics g)
        {
            Rectangle rect = ClientRectangle;
            // DrawRectangle covers width+1 by height+1 pixels, so one is taken off each to keep
            // the right and bottom edges inside the client area.
            rect.Width -= 1;
            rect.Height -= 1;
            Pen pen = new Pen(borderColor);
            g.DrawRectangle(pen, rect);
            pen.Dispose();
            pen = null;
        }
        private void PaintXPBorder(Graphics g)
        {
            GraphicsPath borderPath = GetBorderPath();
            Pen pen = new Pen(borderColor);
            g.DrawPath(pen, borderPath);
            pen.Dispose();
            pen = null;
            borderPath.Dispose();
            borderPath = null;
        }
        /// <summary>
        /// Builds a rectangle with each corner cut 2 pixels diagonally. A GraphicsPath joins the
        /// end of one line to the start of the next, which draws the cuts. For a 100x20 client the
        /// rect is 99x19 and the top edge runs from x=2 to x=97.
        /// </summary>
        protected GraphicsPath GetBorderPath()
        {
            Rectangle rect = ClientRectangle;
            rect.Width -= 1;
            rect.Height -= 1;
            GraphicsPath borderPath = new GraphicsPath();
            borderPath.Reset();
            borderPath.AddLine(rect.Left + 2, rect.Top, rect.Right - 2, rect.Top);
            borderPath.AddLine(rect.Right, rect.Top + 2, rect.Right, rect.Bottom - 2);
            borderPath.AddLine(rect.Right - 2, rect.Bottom, rect.Left + 2, rect.Bottom);
            borderPath.AddLine(rect.Left, rect.Bottom - 2, rect.Left, rect.Top + 2);
            borderPath.AddLine(rect.Left, rect.Top + 2, rect.Left + 2, rect.Top);
            return borderPath;
        }

        protected virtual void PaintProgress(Graphics g)
        {
            // Values less than 0.05 above Minimum draw no fill at all, since the fill would have
            // no width or height.
            if (value - minimum < 0.05f) return;

            RectangleF rect = ClientRectangle;
            rect.Width -= 1;
            rect.Height -= 1;
            switch (progressDirection)
            {
                case ProgressDirectionEnum.Vertical:
                    // Vertical fills grow from the bottom up. With a height of 99 and ValuePercent
                    // 0.25, Y moves down 74.25 and the fill is 24.75 high.
                    rect.Y += rect.Height * (1 - ValuePercent);
                    rect.Height = rect.Height * ValuePercent;
                    break;
                case ProgressDirectionEnum.Horizontal:
                    // Horizontal fills grow from the left edge.
                    rect.Width = rect.Width * ValuePercent;
                    break;
            }

            LinearGradientBrush br = null;
            switch (fillStyle)
            {
                case FillStyleEnum.Progress:
                    // Progress stretches the whole gradient over the filled part alone, so both
                    // end colours always show. Full spans the whole client area, so the fill
                    // reveals only the share of the gradient it covers.
                    br = new LinearGradientBrush(rect, startColor, endColor, lineGradientModu);
                    break;
                case FillStyleEnum.Full:
                    br = new LinearGradientBrush(ClientRectangle, startColor, endColor, lineGradientModu);
                    break;
            }

            // To fit inside the XP border, a vertical fill cuts its two bottom corners and a
            // horizontal fill its two left corners; the edges that move with the value stay
            // square.
            if (borderStyle == BorderStyles.XPBorder)
            {
                GraphicsPath path = new GraphicsPath();
                path.Reset();
                switch (progressDirection)
                {
                    case ProgressDirectionEnum.Vertical:
                        path.AddLine(rect.Left, rect.Top, rect.Right, rect.Top);
                        path.AddLine(rect.Right, rect.Bottom - 2, rect.Right - 2, rect.Bottom);
                        path.AddLine(rect.Left + 2, rect.Bottom, rect.Left, rect.Bottom - 2);
                        path.AddLine(rect.Left, rect.Bottom - 2, rect.Left, rect.Top);
                        break;
                    case ProgressDirectionEnum.Horizontal:
                        path.AddLine(rect.Left + 2, rect.Top, rect.Right, rect.Top);
                        path.AddLine(rect.Right, rect.Bottom, rect.Left + 2, rect.Bottom);
                        path.AddLine(rect.Left, rect.Bottom - 2, rect.Left, rect.Top + 2);
                        path.AddLine(rect.Left, rect.Top + 2, rect.Left + 2, rect.Top);
                        break;
                }

                g.FillPath(br, path);
                path.Dispose();
                path = null;
            }
            else
            {
                // Other border styles fill a plain rectangle.
                g.FillRectangle(br, rect);
            }
            br.Dispose();
            br = null;
        }

        /// <summary>
        /// 显示文字
        /// </summary>
        /// <param name="g"></param>
        protected virtual void PaintText(Graphics g)
        {
            // Each read of Text goes through GetText, which may call across to the UI thread.
            if (Text == null || Text.Length == 0) return;

            SolidBrush sbr = new SolidBrush(ForeColor);
            string str = "";
            switch (progressDirection)
            {
                case ProgressDirectionEnum.Vertical:
                    // A vertical bar stacks one character per line, so "50%" becomes "5\n0\n%\n".
                    for (int i = 0; i < Text.Length; i++)
                    {
                        str += Text[i].ToString() + "\n";
                    }
                    break;
                case ProgressDirectionEnum.Horizontal:
                    str = Text;
                    break;
            }
            SizeF sf = g.MeasureString(str, Font);
            // Centres the measured text. Width / 2 is integer division, and the added 1 moves it
            // one pixel down.
            PointF of = new PointF(Width / 2 - sf.Width / 2.0f, Height / 2 - sf.Height / 2.0f + 1);
            g.DrawString(str, Font, sbr, of);
            sbr.Dispose();
            sbr = null;
            str = null;
        }

        #endregion

        #region 线程访问处理

        /// <summary>
        /// These delegates let Invoke call the same method again on the UI thread, where
        /// InvokeRequired is false.
        /// </summary>
        private delegate string GetTextMethodHandler();

        private delegate void SetTextMethodHandler(string text);

        private delegate float GetValueMethodHandler();

        private delegate void SetValueMethodHandler(float value);
        /// <summary>
        /// 线程访问
        /// </summary>
        /// <param name="value"></param>
        private void SetValue(float value)
        {
            if (InvokeRequired)
            {
                // Invoke blocks until the UI thread has run SetValue.
                Invoke(new SetValueMethodHandler(SetValue), new object[] { value });
            }
            else
            {
                if (this.value != value)
                {
                    this.value = value;
                    // Throttles repaints. If the last repaint was at 20 with a step of 0.1, 20.05
                    // is stored without a repaint and 20.3 repaints and becomes the new reference.
                    // A stored value still shows at the next repaint from any cause.
                    float diff = Math.Abs(value - lastPaintProgressValue);
                    if (diff >= paintProgressStep)
                    {
                        Invalidate();
                        lastPaintProgressValue = value;
                    }
                }
            }
        }

        /// <summary>
        /// 线程访问
        /// </summary>
        /// <returns></returns>
        private float GetValue()
        {
            if (InvokeRequired)
            {
                object invokeResult = Invoke(new GetValueMethodHandler(GetValue));
                // A null result from Invoke becomes 0.
                return invokeResult == null ? 0 : Convert.ToSingle(invokeResult);
            }
            else
            {
                return value;
            }
        }

        /// <summary>
        /// 线程访问
        /// </summary>
        /// <returns></returns>
        private string GetText()
        {
            if (InvokeRequired)
            {
                //对方线程调用
                object invokeResult = Invoke(new GetTextMethodHandler(GetText));
                // A null result from Invoke becomes an empty string.
                return (invokeResult == null) ? string.Empty : invokeResult.ToString();
            }
            else
            {
                //自己线程调用
                return base.Text;
            }
        }

        private void SetText(string text)
        {
            if (InvokeRequired)
            {
                //对方线程调用
                this.Invoke(new SetTextMethodHandler(SetText), new object[] { text });
            }
            else
            {
                //自己线程调用
                base.Text = text;
                // Repaints on every set, even when the text is unchanged.
                Invalidate();
            }
        }

        #endregion
    }
}
