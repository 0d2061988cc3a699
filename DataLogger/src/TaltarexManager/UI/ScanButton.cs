using Android.Views;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace DataLogger.TaltarexManager.UI
{
    /// <summary>
    /// ScanButton - A custom user control class for scan button control.
    /// </summary>
    public class ScanButton : Button
    {
        /// <summary>
        /// ScanButtonState - The state of scan button(scan or stop).
        /// </summary>
        public enum ScanButtonState
        {
            Normal,
            Scanning
        }

        /// <summary>
        /// The state of the scan button.
        /// </summary>
        protected ScanButtonState _state;

        /// <summary>
        /// The state of the scan button.
        /// </summary>
        public ScanButtonState State
        {
            get { return _state; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:ScanButton"/> class.
        /// </summary>
        /// <param name="javaReference">Java reference.</param>
        /// <param name="transfer">Handle ownership.</param>
        public ScanButton(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        /// <summary>
        /// Initializes the <see cref="T:ScanButton"/> class.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="attrs">Attributed.</param>
        public ScanButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        /// <summary>
        /// Initializes the <see cref="T:ScanButton"/> class.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="attrs">Attributed.</param>
        /// <param name="defStyle">Def style.</param>
        public ScanButton(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:ScanButton"/> class.
        /// </summary>
        /// <param name="context">Context.</param>
        public ScanButton(Context context) : base(context)
        {
            Initialize();
        }

        /// <summary>
        /// Initialize this instance.
        /// </summary>
        protected void Initialize()
        {
            Click += (sender, e) =>
            {
                ChangeState();
            };

            Text = "Scan";
        }

        /// <summary>
        /// Change the state of scan button.
        /// </summary>
        protected void ChangeState()
        {
            if (_state == ScanButtonState.Normal)
            {
                SetState(ScanButtonState.Scanning);
            }
            else
            {
                SetState(ScanButtonState.Normal);
            }
        }

        /// <summary>
        /// Sets the state.
        /// </summary>
        /// <param name="state">State.</param>
        public void SetState(ScanButtonState state)
        {
            // Any value other than Scanning is treated as Normal, so state and label always stay
            // in step.
            if (state == ScanButtonState.Scanning)
            {
                _state = ScanButtonState.Scanning;
                Text = "Stop";
            }
            else
            {
                _state = ScanButtonState.Normal;
                Text = "Scan";
            }
        }
    }
}
