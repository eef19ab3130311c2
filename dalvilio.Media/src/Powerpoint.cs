/*
 * A PowerPoint File type that adds StepDuration, a TimeSpan that starts at zero and is stored
 * without checks.
 */
using System;

namespace dalvilio.Media
{
    public class Powerpoint : File
    {
        private System.TimeSpan m_tsStepDuration;

        public Powerpoint()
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
