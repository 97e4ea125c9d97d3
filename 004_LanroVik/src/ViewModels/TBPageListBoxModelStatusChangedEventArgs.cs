/*
 * Carries the old and new TBPageListBoxModelStatus of a status change; both are set once in the
 * constructor and are read-only outside it.
 */
using System;


namespace LanroVik.ViewModels {

    public class TBPageListBoxModelStatusChangedEventArgs : EventArgs {
        public TBPageListBoxModelStatus OldStatus { get; private set; }

        public TBPageListBoxModelStatus NewStatus { get; private set; }

        public TBPageListBoxModelStatusChangedEventArgs(TBPageListBoxModelStatus oldState, TBPageListBoxModelStatus newState) {
            this.OldStatus = oldState;
            this.NewStatus = newState;
        }
    }
}
