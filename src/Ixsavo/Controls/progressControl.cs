using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace Ixsavo.Controls
{
    /// <summary>
    /// Fill modes (Progress spreads the gradient over the filled part, Full over the whole bar),
    /// the fill direction and the border style of ProgressBarEx.
    /// </summary>
    public enum FillStyleEnum : uint { Progress = 0, Full = 1 };
    public enum ProgressDirectionEnum : uint { Vertical = 0, Horizontal = 1 };
    public enum BorderStyles { None, FixedSingle, Fixed3D, XPBorder };

    /// <summary>
    /// The event passes the new value as a float.
    /// </summary>
    public delegate void ProgressValueChangedEventHandler(object sender, float newValue);
}
