/*
 * Abstract base for a screen that holds a list of BaseSektor instances and a string identifier.
 * Subclasses supply Start and Stop, and Dispose only runs the inherited Dispose.
 */
namespace dalvilio.PlayerLib.Display {
    using System.Collections.Generic;

    public abstract class BaseScreen : BaseTimer {
        #region Fields

        public readonly List<BaseSektor> Sektoren = new List<BaseSektor>();

        #endregion

        #region Constructors

        protected BaseScreen() {}

        #endregion

        #region Properties

        public string Id { get; set; }

        #endregion

        #region Public methods

        public abstract void Start();

        public abstract void Stop();

        public override void Dispose() {
            base.Dispose();
        }

        #endregion
    }
}
