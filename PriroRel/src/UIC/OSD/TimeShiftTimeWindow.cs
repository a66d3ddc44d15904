using System;

namespace UIC.OSD
{
    /// <summary>
    /// The time a drag over the video moves the timeshift to: the drag's steps, as fractions of
    /// the screen width, move a position within the window's span; at the drag's end the playback
    /// seeks there.
    /// </summary>
    public class TimeShiftTimeWindow
    {
        /// <summary>
        /// The span a drag over the whole screen width moves.
        /// </summary>
        public TimeSpan Span = TimeSpan.FromMinutes(30);
        TimeSpan _Offset;
        bool _bDragging;

        /// <summary>
        /// The offset from the drag's start when it ends; the playback seeks by it.
        /// </summary>
        public event Action<TimeSpan> OnSeek;

        public TimeSpan Offset { get { return _Offset; } }
        public bool IsDragging { get { return _bDragging; } }

        /// <summary>
        /// finished false: a step of the drag; true: the drag ended.
        /// </summary>
        public void OnTimeshiftTouchPosition(bool finished, double step)
        {
            if (!finished)
            {
                if (!_bDragging)
                {
                    _bDragging = true;
                    _Offset = TimeSpan.Zero;
                }
                _Offset += TimeSpan.FromTicks((long)(Span.Ticks * step));
                return;
            }
            if (!_bDragging)
                return;
            _bDragging = false;
            OnSeek?.Invoke(_Offset);
        }

        /// <summary>
        /// The drag was cancelled: no seek, and the next drag starts from zero.
        /// </summary>
        public void Cancel()
        {
            _bDragging = false;
            _Offset = TimeSpan.Zero;
        }
    }
}
