using System;
using System.Collections.Generic;
using System.Linq;
using NLog;

namespace dalvilio.Extern.Playlist.Model
{
    /// <summary>
    /// Die Layouts (Bildschirmdesigns) eines Planes und ihr Übergang
    /// </summary>
    [Serializable]
    public class HeadSwitch
    {
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Index des zuletzt gelieferten Layouts
        /// </summary>
        private int _layoutIndex = -1;

        public List<HeadSwitchLayout> Layouts { get; set; } = new List<HeadSwitchLayout>();

        public HeadTransition Transition { get; set; } = new HeadTransition();

        /// <summary>
        /// Liefert das Layout mit dem Namen (erstes bei mehreren) oder null
        /// </summary>
        public HeadSwitchLayout GetLayout(string screenId)
        {
            return Layouts.FirstOrDefault(x => x.Name == screenId);
        }

        /// <summary>
        /// Liefert reihum das nächste Layout des exclusiven Blocks: die Layouts, die eine Region seiner Sequenzen
        /// enthalten; enthält keines eine (oder ist kein Block aktiv), alle Layouts.
        /// </summary>
        public HeadSwitchLayout GetNextLayout(BodyExcl excl)
        {
            if (Layouts.Count == 0)
            {
                ClassLogger.Warn("Keine Layouts vorhanden");
                return null;
            }

            var regions = excl == null
                ? new List<string>()
                : excl.Pars.SelectMany(par => par.Sequenzen).Select(seq => seq.Region).ToList();
            var layouts = Layouts.Where(l => l.Regionen.Any(r => regions.Contains(r.Id))).ToList();
            if (layouts.Count == 0)
            {
                layouts = Layouts;
            }

            // weiter nach dem zuletzt gelieferten Layout, nach dem letzten wieder das erste
            var last = _layoutIndex >= 0 && _layoutIndex < Layouts.Count ? Layouts[_layoutIndex] : null;
            var next = layouts[(layouts.IndexOf(last) + 1) % layouts.Count];
            _layoutIndex = Layouts.IndexOf(next);
            return next;
        }
    }
}
