/*
 * Models a playlist as a Head, whose Switch holds layouts and their regions, and a Body, whose
 * exclusive blocks nest pars, sequences, content xaps and ad-hoc containers. The query methods
 * walk these nested lists with LINQ to collect xaps, file names and navigation sectors, and
 * FileExists and IsFileMissing check those names on disk. Start and Stop attach to the Body's
 * exclusive events and re-raise them through this object's own events, so each Start should be
 * paired with one Stop to keep a single subscription. Update swaps content in place when the set
 * of spot FileSources is unchanged. Most methods log exceptions and return a fallback such as
 * null, true or false instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NLog;

namespace dalvilio.Extern.Playlist.Model {
    [Serializable]
    public class Playlist {
        private Head _mObjHeadValue;
        private Body _mObjBodyValue;
        /// <summary>
        /// Defaults to 600 seconds.
        /// </summary>
        private int _FallbackSecondsfield = 600;
        /// <summary>
        /// Set to None explicitly because the enum's default value 0 is Manual, not None.
        /// </summary>
        private PlaylistType _mETypeValue = PlaylistType.None;
        /// <summary>
        /// Empty means the name has not been generated yet; the DynamicName getter fills it lazily.
        /// </summary>
        private string _DynamicNamefield = string.Empty;
        private string _EinteilungNamefield = string.Empty;

        public int FallbackSeconds {
            get { return _FallbackSecondsfield; }
            set {
                if (value != this._FallbackSecondsfield)
                    this._FallbackSecondsfield = value;
            }
        }

        public delegate void ExclusiveStartedEventHandler(Playlist model, BodyExcl sender);

        /// <summary>
        /// Ereignis, das bei der Klasse auftritt, wenn ein exclusiver Block gestartet wird
        /// </summary>
        public event ExclusiveStartedEventHandler ExclusiveStarted;

        /// <summary>
        /// Löst das <see cref="E:ExclusiveStarted"/> -Ereignis aus.
        /// </summary>
        /// <param name="pObjExcl">Der exclusive Block</param>
        public void InvokeExclusiveStarted(BodyExcl pObjExcl) {
            // Copying to a local means the null check and the invoke use the same delegate; with
            // no subscribers nothing is raised.
            var handler = this.ExclusiveStarted;
            handler?.Invoke(this, pObjExcl);
        }

        public delegate void ExclusiveEndedEventHandler(Playlist model, BodyExcl sender);

        /// <summary>
        /// Ereignis, das bei der Klasse auftritt, wenn ein exclusiver Block endet
        /// </summary>
        public event ExclusiveEndedEventHandler ExclusiveEnded;


        /// <summary>
        /// Löst das <see cref="E:ExclusiveEnded"/> -Ereignis aus.
        /// </summary>
        /// <param name="pObjExcl">Der exclusive Block</param>
        public void InvokeExclusiveEnded(BodyExcl pObjExcl) {
            var handler = this.ExclusiveEnded;
            handler?.Invoke(this, pObjExcl);
        }

        /// <summary>
        /// Manual is the first member and therefore default(PlaylistType); StdName depends on which
        /// member is set.
        /// </summary>
        public enum PlaylistType {
            Manual,
            None,
            Idle,
            Default,
            AdHoc,
            Schaltung
        }


        public PlaylistType Type {
            get { return this._mETypeValue; }
            set { this._mETypeValue = value; }
        }

        public Head Head {
            get { return this._mObjHeadValue; }
            set { this._mObjHeadValue = value; }
        }

        public Body Body {
            get { return this._mObjBodyValue; }
            set { this._mObjBodyValue = value; }
        }

        public string DynamicName {
            // Generates the name on first read. If CreateDynamicName fails, it logs the error and
            // this getter returns the empty string.
            get {
                if (string.IsNullOrEmpty(_DynamicNamefield)) {
                    CreateDynamicName();
                }

                return this._DynamicNamefield;
            }
            set {
                if (value != this._DynamicNamefield)
                    this._DynamicNamefield = value;
            }
        }

        public string StdName {
            // Idle, Default and AdHoc map to fixed names and None maps to the empty string. Manual
            // and Schaltung build the name from EinteilungName, e.g. " Morning Plan " becomes
            // "Manual_MorningPlan.xml". With an empty EinteilungName, each read creates a new
            // GUID, so two reads return different names.
            get {
                switch (Type) {
                    case PlaylistType.Idle:
                        return "Idle_2.xml";
                    case PlaylistType.Default:
                        return "Playlist_0.xml";
                    case PlaylistType.AdHoc:
                        return "AdHoc_1.xml";
                    case PlaylistType.None:
                        return string.Empty;
                    case PlaylistType.Manual:
                    case PlaylistType.Schaltung:
                        if (string.IsNullOrEmpty(EinteilungName)) {
                            return string.Format("Manual_{0}.xml", Guid.NewGuid());
                        }
                        return string.Format("Manual_{0}.xml", EinteilungName.Trim().Replace(" ", string.Empty));
                    default:
                        // Reached only by PlaylistType values outside the declared members, e.g.
                        // ones cast from an int.
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        public string EinteilungName {
            get { return this._EinteilungNamefield; }
            set {
                if (value != this._EinteilungNamefield)
                    this._EinteilungNamefield = value;
            }
        }


        private static NLog.Logger ClassLogger = NLog.LogManager.GetCurrentClassLogger();


        /// <summary>
        /// Head and Body start non-null, so members that dereference them work until a setter
        /// replaces them with null.
        /// </summary>
        public Playlist() {
            Body = new Body();
            Head = new Head();
            Type = PlaylistType.None;
        }

        /// <summary>
        /// Returns false only when the whole Head.Switch.Layouts chain exists and holds at least
        /// one layout. A null link or an exception counts as empty.
        /// </summary>
        public bool IsEmpty() {
            try {
                if (Head != null)
                    if (Head.Switch != null)
                        if (Head.Switch.Layouts != null) {
                            return Head.Switch.Layouts.Count == 0;
                        }
            } catch (Exception e) {
                ClassLogger.Error(e);
            }

            return true;
        }

        public void CreateDynamicName() {
            try {
                // The GUID prefix keeps names unique, e.g. a Default playlist gets
                // "<guid>Playlist_0.xml"; for None the name is the GUID alone.
                DynamicName = String.Format("{0}{1}", Guid.NewGuid(), StdName);

                // For Manual or Schaltung with no EinteilungName, StdName runs a second time here
                // with a new GUID, so EinteilungName does not match the suffix of DynamicName.
                if (string.IsNullOrEmpty(EinteilungName))
                    EinteilungName = StdName;
            } catch (Exception e) {
                ClassLogger.Error(e);
            }
        }

        /// <summary>
        /// Gibt alle xaps des Planes zurück
        /// </summary>
        public IEnumerable<BodyExclParSeqXap> GetAllXaps() {
            try {
                // seqs is a lazy query and is enumerated by both lists below.
                var seqs = Body.Exclusives.Select(x => new {excl = x, pars = x.Pars}).SelectMany(a => a.pars,
                    (a, y) => new {a, y}).SelectMany(a => a.y.Sequenzen, (a, xx) => xx);

                var list = seqs.SelectMany(x => x.Content, (x, a) => a);

                // Collects the xaps nested in ad-hoc content through its containers and their
                // content lists.
                var spotlist = seqs.SelectMany(seq => seq.AdHocContent, (seq, cont) => new { seq, cont })
                    .SelectMany(a => a.cont.Containers, (a, blocks) => new { a, blocks })
                    .SelectMany(a => a.blocks.ContentList, (a, axaps) => axaps.Xap);


                // Union removes duplicates by the type's default equality; GroupBy then keeps one
                // xap per FileSource. Union yields the sequence content first, so a content xap
                // wins over an ad-hoc xap with the same FileSource.
                list = list.Union(spotlist);
                list = list.GroupBy(x => x.FileSource).Select(g => g.First());
                // ToList forces evaluation inside the try, so failures in the query are logged and
                // turn into a null result.
                return list.ToList();
            } catch (Exception err) {
                ClassLogger.ErrorException(@"Fehler beim zurückgeben aller Xaps", err);
            }

            return null;
        }


        /// <summary>
        /// Starte die Wiedergabe des Planes
        /// </summary>
        public void Start() {
            ClassLogger.Debug("Start");
            // Handlers are attached before Body.Start, so any exclusive event the Body raises
            // while starting is relayed.
            Body.ExclusiveEnded += BodyExclusiveEnded;
            Body.ExclusiveStarted += BodyExclusiveStarted;
            Body.Start();
        }

        /// <summary>
        /// Stoppe die Wiedergabe des Planes
        /// </summary>
        public void Stop() {
            // The Body is stopped before the handlers are removed, so end events raised during
            // Stop still reach subscribers.
            Body.Stop();
            Body.ExclusiveEnded -= BodyExclusiveEnded;
            Body.ExclusiveStarted -= BodyExclusiveStarted;
        }

        /// <summary>
        /// Prüfe ob ein xap fehlt.
        /// </summary>
        public bool IsFileMissing(string contentpath) {
            try {
                // Only names with exactly ".xap" as extension are checked, using a case-sensitive
                // comparison. The files from BackgroundFile and HintergrundImage only count if
                // they end that way.
                return AllFiles().Where(x => Path.GetExtension(x) == ".xap").Where(x => !FileExists(x, contentpath)).Any();
            } catch (Exception err) {
                // Failures, including a null result from AllFiles that makes Where throw, are
                // reported as "missing".
                ClassLogger.Error(err);
            }

            return true;
        }

        /// <summary>
        /// Relays the Body's event with this playlist as the model argument.
        /// </summary>
        private void BodyExclusiveStarted(BodyExcl sender) {
            InvokeExclusiveStarted(sender);
        }

        private void BodyExclusiveEnded(BodyExcl sender) {
            InvokeExclusiveEnded(sender);
        }

        /// <summary>
        /// Gebe die Navigationssektoren des Planes zurück
        /// </summary>
        public IEnumerable<String> NavigationSektoren() {
            try {
                // The query is returned unevaluated. A null Head, Switch or Layouts fails here and
                // is caught, but errors inside Regionen surface later, while the caller
                // enumerates.
                return Head.Switch.Layouts
                    .Select(x => new { x, regs = x.Regionen.Where(t => t.SektorTyp == (int)Enums.SektorTyp.Navigation) })
                    .SelectMany(a => a.regs, (a, sek) => sek.Id);
            } catch (Exception err) {
                ClassLogger.ErrorException("Fehler beim suchen der Navigationsdateien Dateien.", err);
            }
            return null;
        }

        /// <summary>
        /// Gebe die Namen der Navigationshtmls des Planes zurück
        /// </summary>
        public List<string> NavigationFiles() {
            try {
                // Same region selection as NavigationSektoren, but evaluated at once; a region
                // with Id "nav1" yields "nav1.html".
                return Head.Switch.Layouts
                    .Select(x => new { x, regs = x.Regionen.Where(t => t.SektorTyp == (int)Enums.SektorTyp.Navigation) })
                    .SelectMany(a => a.regs, (a, nav) => $"{nav.Id}.html")
                    .ToList();
            } catch (Exception err) {
                ClassLogger.ErrorException("Fehler beim suchen der Navigationsdateien Dateien.", err);
            }
            return null;
        }

        /// <summary>
        /// Gebe alle Inhaltsdateien zurück die im Plan verwendet werden
        /// </summary>
        public List<string> AllFiles() {
            // Names are collected as Source + ".xap", except BackgroundFile and HintergrundImage,
            // which are taken as stored. Duplicates are kept.
            try {
                var spotlist = Body.Exclusives.SelectMany(excl => excl.Pars)
                    .SelectMany(par => par.Sequenzen, (par, seq) => new {par, seq})
                    .SelectMany(seq => seq.seq.AdHocContent, (seq, cont) => new {seq, cont})
                    .SelectMany(a => a.cont.Containers, (a, block) => new {a, block})
                    .SelectMany(a => a.block.ContentList, (a, aspot) => $"{aspot.Xap.Source}.xap");

                var spotfilelist = Body.Exclusives.Select(x => new {x, pars = x.Pars})
                    .SelectMany(a => a.pars, (a, y) => new {a, y}).SelectMany(a => a.y.Sequenzen, (a, z) => new {a, z})
                    .SelectMany(a => a.z.Content, (a, cont) => new {a, cont}).Select(a => $"{a.cont.Source}.xap");

                // This filter compares only against the empty string, unlike the IsNullOrEmpty
                // filters below.
                var layoutlist =
                    Head.Switch.Layouts.Select(x => new {x, reg = x.Regionen})
                        .SelectMany(a => a.reg, (a, y) => new {a, y}).Where(a => a.y.Src != string.Empty)
                        .Select(a => $"{a.y.Src}.xap");

                var backgroundlist_global =
                    Head.Switch.Layouts.Where(x => x.Background != string.Empty).Select(x => $"{x.Background}.xap");

                var backgroundlist_regions =
                    Head.Switch.Layouts.Where(x => !string.IsNullOrEmpty(x.BackgroundFile)).Select(x => x.BackgroundFile);


                var flashlist = Head.Switch.Layouts.Select(x => new {x, reg = x.Regionen})
                    .SelectMany(a => a.reg, (a, y) => new {a, y})
                    .Where(a => !string.IsNullOrEmpty(a.y.HintergrundImage))
                    .Select(a => a.y.HintergrundImage);

                // The output order is content xaps, region xaps, layout backgrounds, background
                // files, background images, then ad-hoc xaps. ToList keeps every failure inside
                // the try.
                return spotfilelist.Concat(layoutlist).Concat(backgroundlist_global).Concat(backgroundlist_regions)
                    .Concat(flashlist).Concat(spotlist).ToList();
            } catch (Exception e) {
                ClassLogger.ErrorException("Fehler beim Prüfen auf fehlende Dateien.", e);
            }

            return null;
        }

        /// <summary>
        /// Prüft ob ein xap-File existiert
        /// </summary>
        public bool FileExists(string pstrXap, string contentpath) {
            try {
                // An empty name counts as present.
                if (pstrXap == string.Empty) {
                    return true;
                }

                // A name without an extension is treated as a xap, so "clock" becomes "clock.xap".
                if (string.IsNullOrEmpty(Path.GetExtension(pstrXap))) {
                    pstrXap += ".xap";
                }

                // "global.xap" counts as present without any disk check.
                if (pstrXap == "global.xap") {
                    return true;
                }

                // A xap needs both the file and a directory of the same path without ".xap", e.g.
                // contentpath/clock.xap and contentpath/clock. Replace removes every ".xap" in the
                // combined path, including any inside contentpath.
                var file = Path.Combine(contentpath, pstrXap);
                return File.Exists(file) && Directory.Exists(file.Replace(".xap", string.Empty));
            } catch (Exception err) {
                ClassLogger.ErrorException(@"Fehler beim Prüfen ob XAP existiert", err);
            }

            return false;
        }

        /// <summary>
        /// Gebe alle Spots des Planes zurück
        /// </summary>
        public IEnumerable<BodyExclParSeqXap> GetSpots() {
            try {
                // Covers only sequence Content, not ad-hoc xaps. The query stays lazy, so errors
                // in the nested lists surface when it is enumerated.
                return Body.Exclusives.Select(x => new {x, pars = x.Pars})
                    .SelectMany(a => a.pars, (a, y) => new {a, y}).SelectMany(a => a.y.Sequenzen, (a, z) => new {a, z})
                    .SelectMany(a => a.z.Content, (a, cont) => cont);
            } catch (Exception e) {
                ClassLogger.Error(e);
            }

            return null;
        }

        /// <summary>
        /// Updatet auf einen anderen Plan
        /// </summary>
        /// <param name="updateplaylist">neuer Plan</param>
        public bool Update(Playlist updateplaylist) {
            try {
                // A live update happens only when both playlists use the same set of FileSources.
                // Otherwise it returns false and does not change this playlist; exceptions also
                // return false.
                ClassLogger.Info(@"Update Playlist {0} with Playlist {1}", DynamicName, updateplaylist.DynamicName);

                var spots = GetSpots();
                var uspots = updateplaylist.GetSpots();

                // Materialized once because DidContentChange and every per-spot lookup below
                // enumerate it again. A null from GetSpots makes ToList throw, which leads to
                // false.
                var uspotsl = uspots as IList<BodyExclParSeqXap> ?? uspots.ToList();


                if (!DidContentChange(spots, uspotsl)) {
                    ClassLogger.Warn("Update Playlist live");

                    // Für Seqeunzen den Inhalt austauschen
                    Body.Exclusives.ForEach(x => x.Pars.ForEach(y => y.Sequenzen.ForEach(z => {
                        // Adhocs austauschen
                        var adhocs =
                            from excls in updateplaylist.Body.Exclusives
                            from par in excls.Pars
                            from seqs in par.Sequenzen
                            from ad in seqs.AdHocContent
                            where seqs.Id == z.Id
                            select ad;

                        // A sequence's ad-hoc content is replaced by all ad-hoc entries from
                        // update sequences with the same Id, or by an empty list if none match.
                        z.AdHocContent = new List<AdHocContainer>(adhocs);


                        z.Content.ForEach(a => {
                            try {
                                ClassLogger.Info("Update Spot {0} xap {1}", a.FileSource, a.Source);
                                // The check above makes a match by FileSource expected. Any
                                // failure is caught per spot, so the other spots still update.
                                a.Update(uspotsl.First(b => b.FileSource == a.FileSource));
                            } catch (Exception err) {
                                ClassLogger.Error(err);
                            }
                        });
                    })));

                    return true;
                } else {
                    ClassLogger.Warn("Update Playlist Normal");
                }
            } catch (Exception err) {
                ClassLogger.Warn(err);
            }

            return false;
        }

        /// <summary>
        /// Only membership of FileSource values is compared, not counts or order; Take(2).Any()
        /// holds whenever one match exists. For example, {a, a, b} against {a, b} is unchanged, {a,
        /// b} against {a, c} is changed, and two empty lists are unchanged.
        /// </summary>
        private bool DidContentChange(IEnumerable<BodyExclParSeqXap> myspots, IEnumerable<BodyExclParSeqXap> uspots) {
            var myspotsl = myspots as IList<BodyExclParSeqXap> ?? myspots.ToList();

            var allMineInUpdate = myspotsl.All(x =>
                uspots.Where(y => y.FileSource == x.FileSource).Take(2)
                    .Any());
            var allUpdateInMine = uspots.All(x =>
                myspotsl.Where(y => y.FileSource == x.FileSource).Take(2)
                    .Any());

            return !(allMineInUpdate && allUpdateInMine);
        }

        /// <summary>
        /// Setze die Größen der Textsektoren
        /// </summary>
        public void SetTextSizes() {
            try {
                // Each text entry gets the size of the first region, across all layouts, whose Id
                // equals its Region. With no match, FirstOrDefault yields a 0 by 0 Size. The inner
                // try lets the remaining entries continue after one fails.
                Body.Text.ForEach(t => {
                    try {
                        var size = Head.Switch.Layouts.SelectMany(l => l.Regionen, (l, reg) => new {l, reg})
                            .Where(a => a.reg.Id == t.Region)
                            .Select(a => new System.Windows.Size(a.reg.Width, a.reg.Height));

                        t.OriginalSize = size.FirstOrDefault();
                    } catch (Exception err) {
                        ClassLogger.Error(err);
                    }
                });
            } catch (Exception err) {
                ClassLogger.Error(err);
            }
        }

        /// <summary>
        /// Skaliere Inhalte des Planes
        /// </summary>
        /// <param name="rendersize">Renderzielgröße</param>
        public void Scale(System.Windows.Size rendersize) {
            try {
                // An exception in one layout's Scale stops the remaining layouts and is only
                // logged.
                Head.Switch.Layouts.ForEach(x => { x.Scale(rendersize); });
            } catch (Exception err) {
                ClassLogger.Error(err);
            }
        }
    }
}
