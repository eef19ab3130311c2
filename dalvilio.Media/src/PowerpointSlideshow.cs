/*
 * A PowerPoint slide show File type with its own StepDuration TimeSpan, zero by default; it
 * derives from File directly, not from Powerpoint.
 */
using System;

namespace dalvilio.Media
{
    public class PowerpointSlideshow : File
    {
        private System.TimeSpan m_tsStepDuration;

        public PowerpointSlideshow()
            : base()
        {
            this.m_tsStepDuration = new TimeSpan(0, 0, 0);
        }

        public System.TimeSpan StepDuration
        {
            get
            {
                return this.m_tsStepDuration;
            }
            set
            {
                this.m_tsStepDuration = value;
            }
        }
    }
}
