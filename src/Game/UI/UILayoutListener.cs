/*
 * A layout component that reports itself as not being a layout, listens only for Position changes,
 * and does nothing when asked to reposition.
 */
using System;

namespace Game.UI
{
    [ClassTooltip("Monitors this transform for dirty signals and forwards them to registered dependents.")]
    public class UILayoutListener : UILayoutComponent
    {
        public UILayoutListener() : base() { }

        //- Properties

        public override Boolean IsLayout { get { return false; } }
        public override DependencyTypeFlags IListenFor { get { return DependencyTypeFlags.Position; } }

        //- Methods

        public override void Reposition() { }
    }
}
