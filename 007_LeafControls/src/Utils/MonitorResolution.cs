using Leaf.Runtime;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Leaf.Controls.Utils
{
    /// <summary>
    /// Owns the MonitorsInfo created in the constructor; Dispose and the finalizer both release it.
    /// </summary>
    public class MonitorResolution : IDisposable
    {
        protected TaskBar taskBar;
        protected MonitorsInfo mInfo;
        public MonitorResolution()
        {
            mInfo = new MonitorsInfo();
        }

        ~MonitorResolution()
        {
            Dispose();
        }

        public void Dispose()
        {
            mInfo.Dispose();
        }

        /// <summary>
        /// Only left and top change from new Rect(): left adds up every monitor's left, top keeps
        /// the largest top. Right and bottom are never set.
        /// </summary>
        public Rect CalculateUnitedDesktop(List<MonitorInfo> monitorsInfo)
        {
            Rect rc = new Rect();
            foreach (var mi in monitorsInfo)
            {
                rc.left += mi.monitor.left;
                rc.top = Math.Max(rc.top, mi.monitor.top);
            }
            return rc;
        }

        /// <summary>
        /// The popup slides away from the taskbar's edge. For an unknown edge, Location stays
        /// Point.Empty and the direction stays Down.
        /// </summary>
        public Resolution GetStartUpCoordinate()
        {
            TaskBar.GetTaskBarState();
            TaskBar.APPBARDATA tbData = TaskBar.GetTaskBarData();
            var startupCoordinate = new Resolution();
            switch (tbData.uEdge)
            {
                case TaskBar.ABEdge.ABE_BOTTOM:
                    startupCoordinate.AnimationDirection = FormAnimator.AnimationDirection.Up;
                    startupCoordinate.Location = GetBottomCoordinate(tbData);
                    return startupCoordinate;
                case TaskBar.ABEdge.ABE_TOP:
                    startupCoordinate.AnimationDirection = FormAnimator.AnimationDirection.Down;
                    startupCoordinate.Location = GetTopCoordinate(tbData);
                    return startupCoordinate;
                case TaskBar.ABEdge.ABE_LEFT:
                    startupCoordinate.AnimationDirection = FormAnimator.AnimationDirection.Right;
                    startupCoordinate.Location = GetLeftCoordinate(tbData);
                    return startupCoordinate;
                case TaskBar.ABEdge.ABE_RIGHT:
                    startupCoordinate.AnimationDirection = FormAnimator.AnimationDirection.Left;
                    startupCoordinate.Location = GetRightCoordinate(tbData);
                    return startupCoordinate;
                default:
                    return startupCoordinate;
            }
        }

        private Point GetRightCoordinate(TaskBar.APPBARDATA bardata)
        {
            // Y works out to rc.left. For example, right 1920 and left 1880 give 1920 - 40 = 1880.
            return new Point { X = bardata.rc.bottom, Y = bardata.rc.right - (bardata.rc.right - bardata.rc.left) };
        }

        private Point GetLeftCoordinate(TaskBar.APPBARDATA bardata)
        {
            return new Point { X = bardata.rc.bottom, Y = bardata.rc.right };
        }

        private Point GetBottomCoordinate(TaskBar.APPBARDATA bardata)
        {
            return new Point { X = bardata.rc.top, Y = bardata.rc.right };
        }

        private Point GetTopCoordinate(TaskBar.APPBARDATA bardata)
        {
            return new Point { X = bardata.rc.bottom, Y = bardata.rc.right };
        }

        public class Resolution
        {
            public Point Location;
            /// <summary>
            /// This is kept when GetStartUpCoordinate meets no known edge.
            /// </summary>
            public FormAnimator.AnimationDirection AnimationDirection = FormAnimator.AnimationDirection.Down;
        }
    }
}
