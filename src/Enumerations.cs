using System;

namespace AnalogClock
{
	/// <summary>
	/// An enum indicating the border style to be used.
    /// These names are simmilar to BorderStyle enumeration from .NET Framework, 
    /// but they are independent and don't change combination border styles as well.
	/// </summary>
	[Flags()]
	public enum BorderStyles
	{
		None = 0,
		Round = 1,
		FixedSingle = 2,
		RoundFrame = 4,
		/// <summary>
		/// This equals Round | FixedSingle (1 | 2; 4 is not involved).
		/// </summary>
		RoundFixedSingle = Round | FixedSingle,
		/// <summary>
		/// Combined value 6.
		/// </summary>
		FixedSingleRoundFrame = FixedSingle | RoundFrame
	}
	/// <summary>
	/// An enum indicating how to draw a hand.
	/// </summary>
	public enum HandMotion
	{
		Step = 0,
		Sweep = 1
    }
    /// <summary>
    /// An enum indicating hand's style used to construct the hand's looks.
    /// </summary>
    public enum HandStyle
    {
        /// <summary>
        /// A regular hand style.
        /// </summary>
        Regular = 0,
        /// <summary>
        /// A pointed hand styled.
        /// </summary>
        Pointed = 1
    }
    /// <summary>
    /// A marker style. Indicate marker style.
    /// </summary>
    public enum MarkerStyle
    {
        Regular = 0,
        Ring = 1,
        Triangle = 2
    }
    /// <summary>
    /// Symbol's style used to construct a numeric or classic symbols.
    /// </summary>
    public enum SymbolStyle { Numeric = 0, Classic = 1 }
    /// <summary>
    /// A enum indicating smoothing mode of the clock.
    /// </summary>
    public enum SmoothMode
    {
        /// <summary>
        /// Default mode.
        /// </summary>
        Default = 0,
        /// <summary>
        /// High speed mode.
        /// </summary>
        HighSpeed = 1,
        /// <summary>
        /// Highest quality mode.
        /// </summary>
        HighQuality = 2,
        /// <summary>
        /// No smoothing.
        /// </summary>
        None = 3,
        /// <summary>
        /// Anti-alias mode.
        /// </summary>
        AntiAlias = 4
    }
    /// <summary>
    /// A enum indicating center's style.
    /// </summary>
    public enum CenterStyle
    {
        Regular = 0,
        Octagon = 1
    }
    /// <summary>
    /// A enum indicating drawing object.
    /// </summary>
    public enum DrawObject
    {
        Pen = 0,
        Brush = 1
    }
    /// <summary>
    /// An interface that every element inherits additionally have extra property PivotalPoint.
    /// </summary>
    public interface IElement
        : IDisposable
    {

        event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        System.Drawing.Color Color { get; set; }
        bool Visible { get; set; }
        float RelativeRadius { get; set; }
        /// <summary>
        /// The property type is DrawingObject, not the DrawObject enum declared above.
        /// </summary>
        DrawingObject DrawObject { get; set; }
        SmoothMode SmoothMode { get; set; }
        System.Drawing.Drawing2D.GraphicsPath BasePath { get; }
        System.Drawing.PointF PivotalPoint { get; }
        float Angle { get; }
        string Name { get; }
        void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e);
        void Paint(PaintEventArgs e);
        void UpdateBasePath();
    }
}
