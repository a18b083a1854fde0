/*
 * Works out where a popup form should appear and which way it should animate, based on the screen
 * edge the taskbar is docked to. It can also compute the bounding rectangle of a set of monitors.
 * GetStartUpCoordinate reads the taskbar's appbar data and picks a direction pointing away from
 * that edge. It then builds the location from the taskbar rectangle through one of four edge
 * helpers. A MonitorsInfo instance is created on construction and released by Dispose or the
 * finalizer.
 */
using Leaf.Runtime;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Leaf.Controls.Utils
{
    public class MonitorResolution : IDisposable
    {
        protected TaskBar taskBar;
        protected MonitorsInfo mInfo;
        public MonitorResolution()
        {
            mInfo = new MonitorsInfo();
        }

        /// <summary>
        /// The finalizer routes to the same Dispose, so mInfo is released even when Dispose is
        /// never called explicitly.
        /// </summary>
        ~MonitorResolution()
        {
            Dispose();
        }

        public void Dispose()
        {
            mInfo.Dispose();
        }

        /// <summary>
        /// Returns the smallest rectangle that holds every monitor. An empty list gives new Rect().
        /// </summary>
        public Rect CalculateUnitedDesktop(List<MonitorInfo> monitorsInfo)
        {
            Rect rc = new Rect();
            // The first monitor seeds all four sides; taking Min against the zeroed Rect would
            // otherwise drag left and top to 0, so a lone monitor with left=1920 would give
            // left=0.
            bool first = true;
            foreach (var mi in monitorsInfo)
            {
                rc.left = first ? mi.monitor.left : Math.Min(rc.left, mi.monitor.left);
                rc.top = first ? mi.monitor.top : Math.Min(rc.top, mi.monitor.top);
                rc.right = first ? mi.monitor.right : Math.Max(rc.right, mi.monitor.right);
                rc.bottom = first ? mi.monitor.bottom : Math.Max(rc.bottom, mi.monitor.bottom);
                first = false;
            }
            return rc;
        }

        public Resolution GetStartUpCoordinate()
        {
            // Called before GetTaskBarData; its return value is not kept.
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
                // An edge matching no case returns Location (0,0) with the Down direction set by
                // the Resolution field initializer.
                default:
                    return startupCoordinate;
            }
        }

        private Point GetRightCoordinate(TaskBar.APPBARDATA bardata)
        {
            // Y reduces to rc.left: with left=1800 and right=1920, Y = 1920 - 120 = 1800.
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
            public FormAnimator.AnimationDirection AnimationDirection = FormAnimator.AnimationDirection.Down;
        }
    }
}
