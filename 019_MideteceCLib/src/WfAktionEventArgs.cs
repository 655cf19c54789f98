/*
 * Carries one workflow action entry to event handlers, and lets them set Cancel and attach
 * AktionAusfuehenData.
 */
using System;

namespace Midetec.eCLib
{
    public class WfAktionEventArgs : EventArgs
    {
        public WfAktionEventArgs(WfAktionEintrag wfAktionEintrag)
        {
            this.WfAktionEintrag = wfAktionEintrag;
        }

        public WfAktionEintrag WfAktionEintrag { get; private set; }
        public bool Cancel { get; set; }

        public AktionAusfuehenData AktionAusfuehenData { get; set; }

    }
}
