using System;
using System.Drawing;
using System.Windows.Forms;

namespace SPdriver
{
    /// <summary>
    /// Moves a control to a new location over a number of frames on a UI timer, without blocking.
    /// A new tween replaces the one still running.
    /// </summary>
    public class TweenLibrary
    {
        private readonly Timer timer = new Timer();
        private Control target;
        private Point start;
        private Point end;
        private int frame;
        private int frames;

        public TweenLibrary()
        {
            timer.Interval = 15;
            timer.Tick += new EventHandler(timer_Tick);
        }

        /// <summary>
        /// Starts moving target to (x, y). Only "easeoutexpo" is used by the callers.
        /// </summary>
        public void startTweenEvent(Control target, int x, int y, string easing, int frames)
        {
            timer.Stop();
            this.target = target;
            start = target.Location;
            end = new Point(x, y);
            frame = 0;
            this.frames = Math.Max(1, frames);
            timer.Start();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            frame++;
            double t = (double)frame / frames;
            // Exponential ease-out: fast at first, slowing towards the end.
            double k = frame >= frames ? 1.0 : 1.0 - Math.Pow(2, -10 * t);
            target.Location = new Point(start.X + (int)Math.Round((end.X - start.X) * k), start.Y + (int)Math.Round((end.Y - start.Y) * k));
            if (frame >= frames)
            {
                timer.Stop();
            }
        }
    }
}
