/*
 * Converts between an XML playlist tree with a head and a body and the Extern.Playlist.Model
 * object graph, in both directions. Reading starts at ToPlaylist and goes down a chain of
 * extension methods, each building one model node and calling the next converter for its children:
 * head to switch to layouts (regions) and a transition, and body to excl to par to seq to xap,
 * plus smilText. Writing follows the same tree through the GetXelement overloads, from the
 * Playlist down to single elements that carry their data as attributes. Every converter wraps its
 * work in a catch-all and returns a freshly constructed node or a bare element, so one bad element
 * falls back to defaults instead of stopping the whole load or save. The only shared state is
 * static and read-only.
 */
using dalvilio.Extern.Enums;
using dalvilio.Extern.Objects;
using dalvilio.Extern.Playlist.Model;
using dalvilio.IOEx.Files.XML;
using Newtonsoft.Json;
using NLog;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace dalvilio.Extensions
{
    public static class PlaylistExtension
    {
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// The namespace URI of the standard xml prefix. Combined with "id", it reads and writes
        /// the xml:id attributes on region, par, seq and root-layout elements.
        /// </summary>
        private static readonly XNamespace XmlNameSpace = "http://www.w3.org/XML/1998/namespace";

        /// <summary>
        /// Builds the whole playlist from an XML subtree by handing its first head and body
        /// elements to ToHead and ToBody. Those two run inside their own try/catch, so most
        /// failures below this level come back as empty parts rather than reaching the catch here.
        /// </summary>
        public static Extern.Playlist.Model.Playlist ToPlaylist(this XElement item)
        {
            try
            {
                Extern.Playlist.Model.Playlist playlist = new Extern.Playlist.Model.Playlist();
                // Descendants searches the whole subtree, so head and body are found at any depth,
                // and only the first match of each is used. FirstOrDefault yields null when there
                // is no match, and that null is still passed on as the extension receiver.
                XElement headElement = item.Descendants().Where(x => x.Name == "head").FirstOrDefault();
                XElement bodyElement = item.Descendants().Where(x => x.Name == "body").FirstOrDefault();

                playlist.Head = headElement.ToHead();
                playlist.Body = bodyElement.ToBody();

                return playlist;
            }
            catch (Exception ex)
            {
                // Both exits return a new object, so callers never receive null from this method.
                return new Extern.Playlist.Model.Playlist();
            }
        }
        // Head
        #region Head
        public static Head ToHead(this XElement item)
        {
            try
            {
                Head head = new Head();
                XElement switchElement = item.GetItem("switch");

                head.Switch = switchElement.ToHeadSwitch();

                return head;
            }
            catch (Exception ex)
            {
                return new Extern.Playlist.Model.Head();
            }
        }

        /// <summary>
        /// Converts a switch into its layouts, kept in document order, and a single transition. A
        /// layout that fails to parse is still added to the list, as the empty HeadSwitchLayout
        /// that ToHeadSwitchLayout returns.
        /// </summary>
        public static HeadSwitch ToHeadSwitch(this XElement item)
        {
            try
            {
                HeadSwitch headSwitch = new HeadSwitch();
                IEnumerable<XElement> layoutElements = item.GetItemList("layout");
                XElement transitionElement = item.GetItem("transition");

                foreach (XElement layoutElement in layoutElements)
                {
                    headSwitch.Layouts.Add(layoutElement.ToHeadSwitchLayout());
                }

                headSwitch.Transition = transitionElement.ToHeadTransition();

                return headSwitch;
            }
            catch (Exception ex)
            {
                return new HeadSwitch();
            }
        }

        /// <summary>
        /// The layout's name and dur come from the layout element itself, while size, colours,
        /// background and file values come from its direct root-layout child.
        /// </summary>
        public static HeadSwitchLayout ToHeadSwitchLayout(this XElement item)
        {
            try
            {
                HeadSwitchLayout headSwitchLayout = new HeadSwitchLayout();

                XElement rootElement = item.Element("root-layout");
                headSwitchLayout.Name = item.GetItemValue("Aktives-Bildschirmdesign");

                string width = rootElement.GetItemValue("width");
                string height = rootElement.GetItemValue("height");
                string backgroundXap = rootElement.GetItemValue("backgroundXap");
                headSwitchLayout.Backcolor = rootElement.GetItemValue("backcolor");
                string duration = item.GetItemValue("dur").Replace("s", string.Empty);
                headSwitchLayout.Spottype = rootElement.GetItemValue("spottype");
                headSwitchLayout.Filesrc = rootElement.GetItemValue("filesrc");
                headSwitchLayout.ImageVorschau = rootElement.GetItemValue("imagevorschau");
                headSwitchLayout.BackgroundFile = rootElement.GetItemValue("backgroundFile");
                double seconds = duration.ToDouble();

                // A duration of zero or less, as produced by the "0s" that GetXelement writes,
                // means no time limit and is stored as TimeSpan.MaxValue.
                if (seconds <= 0)
                {
                    headSwitchLayout.Duration = TimeSpan.MaxValue; 
                }
                else
                {
                    headSwitchLayout.Duration = TimeSpan.FromSeconds(seconds);
                }
                // Width and height are parsed with the de-DE culture, where the comma is the
                // decimal separator. "1920,5" reads as 1920.5, but "12.5" reads as 125 because the
                // period is the group separator there. If a value fails to parse, the catch
                // returns an empty HeadSwitchLayout, and the regions are then not read either.
                headSwitchLayout.Width = double.Parse(width, new CultureInfo("de-DE"));
                headSwitchLayout.Height = double.Parse(height, new CultureInfo("de-DE"));
                headSwitchLayout.Background = backgroundXap;

                // Every descendant except root-layout is turned into a region, whatever its
                // element name, and nested descendants are visited as well.
                foreach (XElement regionElement in item.Descendants())
                {
                    if (regionElement.Name == "root-layout")
                    {
                        continue;
                    }

                    headSwitchLayout.Regionen.Add(regionElement.ToHeadSwitchLayoutRegion());
                }

                return headSwitchLayout;
            }
            catch (Exception ex)
            {
                return new HeadSwitchLayout();
            }
        }

        /// <summary>
        /// Reads one region element into the model. Numeric values go through the GetItemValueInt,
        /// GetItemValueDouble and GetItemValueBool helpers, while the three allow flags are read as
        /// raw strings and converted with ToBool.
        /// </summary>
        public static HeadSwitchLayoutRegion ToHeadSwitchLayoutRegion(this XElement item)
        {
            try
            {
                HeadSwitchLayoutRegion region = new HeadSwitchLayoutRegion();

                region.Id = item.GetItemValue(XmlNameSpace, "id");
                string src = item.GetItemValue("src");
                string background = item.GetItemValue("background");
                string strAllowScale = item.GetItemValue("allowscale");
                string strAllowRotate = item.GetItemValue("allowrotate");
                string strAllowTranslate = item.GetItemValue("allowtranslate");

                region.ScaleMode = item.GetItemValueInt("scalemode");
                region.SpotType = item.GetItemValue("spottype");
                // Opacity, visibility, reflectionvisibility and checkboundspercent pass 1.0 as the
                // fallback value, where most other numbers pass nothing or the model's current
                // value.
                region.Opacity = item.GetItemValueDouble("opacity", 1.0);
                region.Visibility = item.GetItemValueDouble("visibility", 1.0);
                region.FileSource = item.GetItemValue("filesrc");
                region.ImageVorschau = item.GetItemValue("imagevorschau");
                region.Column = item.GetItemValueInt("column");
                region.Row = item.GetItemValueInt("row");
                region.Columnspan = item.GetItemValueInt("columnspan");
                region.Rowspan = item.GetItemValueInt("rowspan");
                region.Sound = item.GetItemValueBool("sound");
                region.Keyboard = item.GetItemValueBool("keyboard");
                region.Reflectionside = item.GetItemValueInt("reflectionside");
                region.Reflectionvisibility = item.GetItemValueDouble("reflectionvisibility", 1.0);
                region.SektorLayout = item.GetItemValue("sektorlayout");
                region.Clipping = item.GetItemValue("clipping");
                region.HintergrundFarbe = item.GetItemValue("hintergrundfarbe");
                region.HintergrundImage = item.GetItemValue("hintergrundimage");
                region.SektorName = item.GetItemValue("sektorname");
                region.Animationsnummer = item.GetItemValueInt("animationsnummer");
                region.Animationsdauer = item.GetItemValueInt("animationsdauer");
                region.Animationsstart = item.GetItemValue("animationsstart");
                region.Touchbuttons = item.GetItemValueBool("touchbuttons");
                region.Nummerierung = item.GetItemValueBool("nummerierung");
                region.UseKinect = item.GetItemValueBool("usekinect");
                region.FlyBackTimeTouch = item.GetItemValueInt("flybacktimetouch");
                region.FlyBackTimeFullScreen = item.GetItemValueInt("flybacktimefullscreen");
                region.CheckBounds = item.GetItemValueBool("checkbounds");
                region.CheckBoundsPercent = item.GetItemValueDouble("checkboundspercent", 1.0);
                region.BringToFront = item.GetItemValueBool("bringtofront");
                region.AllowScale = strAllowScale.ToBool();
                region.AllowRotate = strAllowRotate.ToBool();
                region.AllowTranslate = strAllowTranslate.ToBool();
                // Sizes use the de-DE culture on both ends; a missing attribute keeps the model's
                // default instead of failing the whole region.
                region.MinScaleSize = item.GetItemValueDouble("minscalesize", region.MinScaleSize);
                region.MaxScaleSize = item.GetItemValueDouble("maxscalesize", region.MaxScaleSize);
                region.Left = item.GetItemValueDouble("left", region.Left);
                region.Top = item.GetItemValueDouble("top", region.Top);
                region.Width = item.GetItemValueDouble("width", region.Width);
                region.Height = item.GetItemValueDouble("height", region.Height);
                region.ZIndex = item.GetItemValueInt("z-index");
                region.Src = src;
                region.SektorTyp = item.GetItemValueInt("sektortyp");
                region.Rotation = item.GetItemValueDouble("rotation", region.Rotation);
                region.Background = background;
                // The four margin values are passed to the Thickness constructor in left, top,
                // right, bottom order, each with 0.0 as its fallback.
                region.Margin = new Extern.Playlist.Model.Thickness(item.GetItemValueDouble("marginleft", 0.0), item.GetItemValueDouble("margintop", 0.0), item.GetItemValueDouble("marginright", 0.0), item.GetItemValueDouble("marginbottom", 0.0));
                region.Transition = item.GetItemValue("transition");
                region.Autoplay = item.GetItemValueBool("autoplay");
                region.AutoplayTime = item.GetItemValueInt("autoplaytime");
                // TranslateDirection is only assigned when the attribute is non-empty. Enum.Parse
                // matches the member name case-sensitively, so a value such as the name
                // GetXelement writes reads back, while an unknown name throws an
                // ArgumentException. The inner catch swallows that exception so the rest of the
                // region is kept with the model's default direction.
                string textDirection = item.GetItemValue("translatedirection");
                try
                {
                    if (textDirection != string.Empty)
                    {
                        region.TranslateDirection = (Direction)Enum.Parse(typeof(Direction), textDirection);
                    }
                }
                catch (ArgumentException)
                {
                  
                }
                return region;
            }
            catch (Exception ex)
            {
                return new HeadSwitchLayoutRegion();
            }
        }

        /// <summary>
        /// Reads the transition id and one name-to-trans pair for each transitionitem element found
        /// at any depth below the transition.
        /// </summary>
        public static HeadTransition ToHeadTransition(this XElement item)
        {
            try
            {
                HeadTransition headTransition = new HeadTransition();
                headTransition.Id = item.GetItemValue("id");

                IEnumerable<XElement> transitionItems = item.Descendants().Where(x => x.Name == "transitionitem");

                foreach (XElement transitionItem in transitionItems)
                {
                    string name = transitionItem.GetItemValue("name");
                    string trans = transitionItem.GetItemValue("trans");

                   
                    headTransition.Transitions.Add(name, trans);
                }

                return headTransition;
            }
            catch (Exception  ex)
            {
                return new HeadTransition();
            }
        }
        #endregion

        // Body
        #region Body
        public static Body ToBody(this XElement item)
        {
            try
            {
                Body body = new Body();

                IEnumerable<XElement> exclusiveElements = item.GetItemList("excl");
                IEnumerable<XElement> smilTextElements = item.GetItemList("smilText");

                foreach (XElement exclElement in exclusiveElements)
                {
                    body.Exclusives.Add(exclElement.ToBodyExcl());
                }

                // When no excl element exists, a placeholder exclusive is added that begins at
                // Time.Now, ends at Time.MaxValue(), has an unlimited duration and holds no pars.
                // After a normal run, therefore, the body holds at least one exclusive.
                if (body.Exclusives.Count == 0)
                {
                    BodyExcl userErrorExcl = new BodyExcl();

                    userErrorExcl.Begin = Time.Now;
                    userErrorExcl.End = Time.MaxValue();
                    userErrorExcl.Duration = TimeSpan.MaxValue;
                    userErrorExcl.Pars = new List<BodyExclPar>();

                    body.Exclusives.Add(userErrorExcl);
                }

                foreach (XElement smilTextElement in smilTextElements)
                {
                    body.Text.Add(smilTextElement.ToBodySmilText());
                }

                return body;
            }
            catch(Exception ex)
            {
                return new Body();
            }
        }

        /// <summary>
        /// Converts one excl element into its start time, duration and pars. Any parse failure
        /// returns an empty BodyExcl, and the pars read so far are dropped with it.
        /// </summary>
        public static BodyExcl ToBodyExcl(this XElement item)
        {
            try
            {
                BodyExcl bodyExcl = new BodyExcl();

                string dur = item.GetItemValue("dur").Replace("s", string.Empty);
                string begin = item.GetItemValue("begin");
                // A missing dur is replaced with "86400", which TimeSpan.FromSeconds later turns
                // into one day. A missing begin is replaced with midnight.
                if (dur == string.Empty)
                {
                    dur = "86400";
                }

                if (begin == string.Empty)
                {
                    begin = "00:00:00";
                }

                CultureInfo provider = new CultureInfo("de-DE");

                // ParseExact with "HH:mm:ss" requires two-digit, 24-hour fields. "08:15:00" yields
                // Begin 8, 15, 0, while "8:15:00" throws and sends the method to its catch.
                DateTime beginTime = DateTime.ParseExact(begin, "HH:mm:ss", provider);

                bodyExcl.Begin.Hours = beginTime.Hour;
                bodyExcl.Begin.Minutes = beginTime.Minute;
                bodyExcl.Begin.Seconds = beginTime.Second;

                double seconds = dur.ToDouble();

                // As for layouts, a duration of zero or less means unlimited and is stored as
                // TimeSpan.MaxValue.
                if (seconds <= 0)
                {
                    bodyExcl.Duration = TimeSpan.MaxValue;
                }
                else
                {
                    bodyExcl.Duration = TimeSpan.FromSeconds(seconds);
                }


                // All par elements at any depth below the excl are collected, including pars
                // nested inside other elements.
                IEnumerable<XElement> parElements = item.Descendants().Where(x => x.Name == "par");

                foreach (XElement parElement in parElements)
                {
                    bodyExcl.Pars.Add(parElement.ToBodyExclPar());
                }

                // An excl without pars gets one empty BodyExclPar, so a successfully read
                // exclusive always holds at least one par.
                if (bodyExcl.Pars.Count == 0)
                {
                    bodyExcl.Pars.Add(new BodyExclPar());
                }

                return bodyExcl;
            }
            catch (Exception)
            {
                return new BodyExcl();
            }
        }

        /// <summary>
        /// Reads the par's xml:id and transition names, then converts every seq element found at
        /// any depth below it.
        /// </summary>
        public static BodyExclPar ToBodyExclPar(this XElement item)
        {
            try
            {
                BodyExclPar bodyExclPar = new BodyExclPar();
                bodyExclPar.Id = item.GetItemValue(XmlNameSpace, "id");
                bodyExclPar.TransIn = item.GetItemValue("transin");
                bodyExclPar.TransOut = item.GetItemValue("transout");

                IEnumerable<XElement> seqElements = item.Descendants().Where(x => x.Name == "seq");

                foreach (XElement seqElement in seqElements)
                {
                    bodyExclPar.Sequenzen.Add(seqElement.ToBodyExclParSeq());
                }

                return bodyExclPar;
            }
            catch (Exception)
            {
                return new BodyExclPar();
            }
        }

        /// <summary>
        /// Reads a sequence, keeps only those of its xap items that have a positive duration, and
        /// fills in a missing region from the content.
        /// </summary>
        public static BodyExclParSeq ToBodyExclParSeq(this XElement item)
        {
            try
            {
                BodyExclParSeq bodyExclParSeq = new BodyExclParSeq();

                bodyExclParSeq.Id = item.GetItemValue(XmlNameSpace, "id");

                string region = item.GetItemValue("region");
                // The region is only assigned when GetItemValue returns a non-null value;
                // otherwise the model's default remains in place.
                if (region != null)
                {
                    bodyExclParSeq.Region = region;
                }

                IEnumerable<XElement> xapElements = item.Descendants().Where(x => x.Name == "xap");

                foreach (XElement xapElement in xapElements)
                {
                    BodyExclParSeqXap parseXap = xapElement.ToBodyExclParSeqXap();
                    // A xap read with a duration of 0 seconds is left out of the sequence's
                    // content.
                    if (parseXap.Duration > TimeSpan.FromSeconds(0))
                    {
                        bodyExclParSeq.Content.Add(parseXap);
                    }
                }

                // A sequence without its own region takes the region of its first kept xap. For
                // example, an empty seq region plus a first xap with region "main" gives the
                // sequence "main".
                if (bodyExclParSeq.Region.Length == 0 &&
                   bodyExclParSeq.Content.Count > 0)
                {
                    bodyExclParSeq.Region = bodyExclParSeq.Content[0].Region;
                }

                return bodyExclParSeq;
            }
            catch (Exception)
            {
                return new BodyExclParSeq();
            }
        }

        /// <summary>
        /// Reads one xap item. On any exception, the catch returns an empty BodyExclParSeqXap,
        /// whose duration decides in ToBodyExclParSeq whether it is kept.
        /// </summary>
        public static BodyExclParSeqXap ToBodyExclParSeqXap(this XElement item)
        {
            try
            {
                BodyExclParSeqXap bodyExclParSeqXap = new BodyExclParSeqXap();
                // Replace removes every ".xap" in the source, so "clock.xap" becomes "clock".
                bodyExclParSeqXap.Source = item.GetItemValue("src").Replace(".xap", string.Empty);
                // The integer is passed as the seconds argument of TimeSpan(days, hours, minutes,
                // seconds), which carries overflow into larger units. For example, 90 becomes
                // 00:01:30.
                bodyExclParSeqXap.Duration = new TimeSpan(0, 0, 0, item.GetItemValueInt("dur", "s", string.Empty));
                bodyExclParSeqXap.Region = item.GetItemValue("region");
                bodyExclParSeqXap.TransIn = item.GetItemValue("transin");
                bodyExclParSeqXap.TransOut = item.GetItemValue("transout");
                bodyExclParSeqXap.SpotType = item.GetItemValue("spottype");
                bodyExclParSeqXap.FileSource = item.GetItemValue("filesrc");
                bodyExclParSeqXap.ImageVorschau = item.GetItemValue("imagevorschau");
                bodyExclParSeqXap.IsLogEnabled = item.GetItemValueBool("islogenabled");
                bodyExclParSeqXap.SpotStart = item.GetItemValueDateTime("spotstart");
                bodyExclParSeqXap.SpotEnd = item.GetItemValueDateTime("spotend");
                bodyExclParSeqXap.PlaytoEnd = item.GetItemValueBool("playtoend");

                return bodyExclParSeqXap;
            }
            catch (Exception)
            {
                return new BodyExclParSeqXap();
            }
        }

        public static BodySmilText ToBodySmilText(this XElement item)
        {
            try
            {
                BodySmilText bodySmilText = new BodySmilText();
                string region = item.GetItemValue("region");
                // XElement.Value joins the text of all descendant text nodes, so markup inside
                // smilText is flattened into plain text.
                string textval = item.Value;
                bodySmilText.Region = region;
                bodySmilText.Textval = textval;

                return bodySmilText;
            }
            catch (Exception)
            {
                return new BodySmilText();
            }
        }
        #endregion

        #region Create XElement (user for saving new playlist)
        /// <summary>
        /// Writes a smil root holding the head element followed by the body element.
        /// </summary>
        public static XElement GetXelement(this Extern.Playlist.Model.Playlist item)
        {
            try
            {
                // new XAttribute throws on a null value in every writer below. A null string
                // property therefore makes that writer's catch return a bare element without its
                // attributes or children.
                XElement smilElement = new XElement("smil");
                smilElement.Add(item.Head.GetXelement());
                smilElement.Add(item.Body.GetXelement());

                return smilElement;
            }
            catch (Exception ex)
            {
                return new XElement("smil");
            }
        }

        /// <summary>
        /// Writes all smilText elements first and the exclusives after them. ToBody reads the two
        /// kinds separately, so this order does not affect reading.
        /// </summary>
        public static XElement GetXelement(this Body item)
        {
            try
            {
                XElement bodyElement = new XElement("body");

                foreach (BodySmilText text in item.Text)
                {
                    bodyElement.Add(text.GetXelement());
                }

                foreach (BodyExcl excl in item.Exclusives)
                {
                    bodyElement.Add(excl.GetXelement());
                }

                return bodyElement;
            }
            catch (Exception ex)
            {
                return new XElement("body");
            }
        }

        public static XElement GetXelement(this BodyExcl item)
        {
            try
            {
                // Begin is written zero-padded as HH:mm:ss, so it can be parsed back with
                // ParseExact. The duration is written as seconds plus "s"; no time limit
                // (TimeSpan.MaxValue) is written as "0s", which ToBodyExcl reads back as such.
                XElement exclElement = new XElement("excl", new XAttribute("begin", string.Format("{0:d2}:{1:d2}:{2:d2}", item.Begin.Hours, item.Begin.Minutes, item.Begin.Seconds)), new XAttribute("dur", (item.Duration == TimeSpan.MaxValue ? 0 : item.Duration.TotalSeconds).ToString() + "s"));

                // Pars are appended in list order, each built by the BodyExclPar overload.
                foreach (BodyExclPar par in item.Pars)
                {
                    exclElement.Add(par.GetXelement());
                }

                return exclElement;
            }
            catch (Exception ex)
            {
                return new XElement("excl");
            }
        }

        /// <summary>
        /// Writes the par's xml:id, transin and transout, followed by its sequences.
        /// </summary>
        public static XElement GetXelement(this BodyExclPar item)
        {
            try
            {
                XElement parElement = new XElement("par", new XAttribute(XmlNameSpace + "id", item.Id), new XAttribute("transin", item.TransIn), new XAttribute("transout", item.TransOut));

                foreach (BodyExclParSeq seq in item.Sequenzen)
                {
                    parElement.Add(seq.GetXelement());
                }

                return parElement;
            }
            catch (Exception ex)
            {
                return new XElement("par");
            }
        }

        /// <summary>
        /// Only the sequence's xml:id and its xap children are written; no region attribute is
        /// emitted for the seq element.
        /// </summary>
        public static XElement GetXelement(this BodyExclParSeq item)
        {
            try
            {
                XElement seqElement = new XElement("seq", new XAttribute(XmlNameSpace + "id", item.Id));

                foreach (BodyExclParSeqXap xap in item.Content)
                {
                    seqElement.Add(xap.GetXelement());
                }

                return seqElement;
            }
            catch (Exception ex)
            {
                return new XElement("seq");
            }
        }

        public static XElement GetXelement(this BodyExclParSeqXap item)
        {
            try
            {
                // The duration is written as TotalSeconds plus "s", for example 90 seconds as
                // "90s". transin and transout are always the fixed strings fadein1s and fadeout1s,
                // not the model's TransIn and TransOut. Bool and DateTime values are formatted by
                // XAttribute itself.
                return new XElement("xap", new XAttribute("src", item.Source), new XAttribute("filesrc", item.FileSource), new XAttribute("dur", string.Format("{0}{1}", item.Duration.TotalSeconds, "s")), new XAttribute("region", item.Region), new XAttribute("transin", "fadein1s"), new XAttribute("transout", "fadeout1s"), new XAttribute("spottype", item.SpotType), new XAttribute("imagevorschau", item.ImageVorschau)
                        , new XAttribute("islogenabled", item.IsLogEnabled), new XAttribute("spotstart", item.SpotStart), new XAttribute("spotend", item.SpotEnd), new XAttribute("playtoend", item.PlaytoEnd)
                    );
            }
            catch (Exception ex)
            {
                return new XElement("xap");
            }
        }

        public static XElement GetXelement(this BodySmilText item)
        {
            try
            {
                // The text is set through Value, so it is stored as escaped text content and not
                // parsed as markup.
                return new XElement("smilText", new XAttribute("region", item.Region)) { Value = item.Textval };
            }
            catch (Exception ex)
            {
                return new XElement("smilText");
            }
        }

        /// <summary>
        /// Writes the head element with the switch as its only child.
        /// </summary>
        public static XElement GetXelement(this Head item)
        {
            try
            {
                XElement headElement = new XElement("head");
                headElement.Add(item.Switch.GetXelement());

                return headElement;
            }
            catch (Exception ex)
            {
                return new XElement("head");
            }
        }

        /// <summary>
        /// Writes all layouts first and then the single transition, the same parts that
        /// ToHeadSwitch reads back.
        /// </summary>
        public static XElement GetXelement(this HeadSwitch item)
        {
            try
            {
                XElement headSwitchElement = new XElement("switch");

                foreach (HeadSwitchLayout layout in item.Layouts)
                {
                    headSwitchElement.Add(layout.GetXelement());
                }

                headSwitchElement.Add(item.Transition.GetXelement());

                return headSwitchElement;
            }
            catch (Exception ex)
            {
                return new XElement("switch");
            }
        }

        public static XElement GetXelement(this HeadSwitchLayout item)
        {
            try
            {
                // The layout name is written both as the Aktives-Bildschirmdesign attribute and as
                // the xml:id of root-layout. No time limit (TimeSpan.MaxValue) is written as "0s",
                // which ToHeadSwitchLayout reads back as such.
                XElement layoutElement = new XElement("layout", new XAttribute("Aktives-Bildschirmdesign", item.Name), new XAttribute("dur", (item.Duration == TimeSpan.MaxValue ? 0 : item.Duration.TotalSeconds).ToString() + "s"));
                // Width and height are formatted with the de-DE culture, for example 1920.5 as
                // "1920,5", which is the form ToHeadSwitchLayout parses.
                XElement rootLayout = new XElement("root-layout", new XAttribute(XmlNameSpace + "id", item.Name), new XAttribute("width", item.Width.ToString(new CultureInfo("de-DE"))), new XAttribute("height", item.Height.ToString(new CultureInfo("de-DE"))), new XAttribute("backgroundXap", item.Background), new XAttribute("backcolor", item.Backcolor), new XAttribute("backgroundFile", item.BackgroundFile), new XAttribute("filesrc", item.Filesrc), new XAttribute("spottype", item.Spottype), new XAttribute("imagevorschau", item.ImageVorschau));

                layoutElement.Add(rootLayout);
                foreach (HeadSwitchLayoutRegion region in item.Regionen)
                {
                    layoutElement.Add(region.GetXelement());
                }
                
                return layoutElement;
            }
            catch (Exception ex)
            {
                // Even on failure, the layout keeps an empty root-layout child.
                XElement layoutElement = new XElement("layout");
                layoutElement.Add(new XElement("root-layout"));
                return layoutElement;
            }
        }

        /// <summary>
        /// Writes every region property as an attribute. Double values are formatted with the de-DE
        /// culture, ints and bools are passed to XAttribute directly, and TranslateDirection is
        /// written through the enum's ToString, giving the member name that Enum.Parse in
        /// ToHeadSwitchLayoutRegion accepts.
        /// </summary>
        public static XElement GetXelement(this HeadSwitchLayoutRegion item)
        {
            try
            {
                XElement regionElement = new XElement("region", new XAttribute(XmlNameSpace + "id", item.Id), new XAttribute("width", item.Width.ToString(new CultureInfo("de-DE"))), new XAttribute("height", item.Height.ToString(new CultureInfo("de-DE"))), new XAttribute("column", item.Column), new XAttribute("row", item.Row), new XAttribute("columnspan", item.Columnspan), new XAttribute("rowspan", item.Rowspan), new XAttribute("z-index", item.ZIndex), new XAttribute("marginleft", item.Margin.left.ToString(new CultureInfo("de-DE"))), new XAttribute("marginright", item.Margin.right.ToString(new CultureInfo("de-DE"))), new XAttribute("margintop", item.Margin.top.ToString(new CultureInfo("de-DE"))), new XAttribute("marginbottom", item.Margin.bottom.ToString(new CultureInfo("de-DE"))), new XAttribute("sound", item.Sound.GetBoolValue()), new XAttribute("keyboard", item.Keyboard.GetBoolValue()), new XAttribute("background", item.Background), new XAttribute("rotation", item.Rotation.ToString(new CultureInfo("de-DE"))), new XAttribute("skewX", item.SkewX.ToString(new CultureInfo("de-DE"))), new XAttribute("skewY", item.SkewY.ToString(new CultureInfo("de-DE"))), new XAttribute("projectionX", item.ProjectionX.ToString(new CultureInfo("de-DE"))), new XAttribute("projectionY", item.ProjectionY.ToString(new CultureInfo("de-DE"))), new XAttribute("projectionZ", item.ProjectionZ.ToString(new CultureInfo("de-DE"))), new XAttribute("clipping", item.Clipping), new XAttribute("left", item.Left.ToString(new CultureInfo("de-DE"))), new XAttribute("top", item.Top.ToString(new CultureInfo("de-DE"))), new XAttribute("visibility", item.Visibility.ToString(new CultureInfo("de-DE"))), new XAttribute("reflectionside", item.Reflectionside), new XAttribute("reflectionvisibility", item.Reflectionvisibility.ToString(new CultureInfo("de-DE"))), new XAttribute("sektorlayout", item.SektorLayout), new XAttribute("sektortyp", item.SektorTyp), new XAttribute("allowscale", item.AllowScale), new XAttribute("allowrotate", item.AllowRotate), new XAttribute("allowtranslate", item.AllowTranslate), new XAttribute("minscalesize", item.MinScaleSize.ToString(new CultureInfo("de-DE"))), new XAttribute("maxscalesize", item.MaxScaleSize.ToString(new CultureInfo("de-DE"))), new XAttribute("src", item.Src), new XAttribute("spottype", item.SpotType), new XAttribute("filesrc", item.FileSource), new XAttribute("sektorname", item.SektorName), new XAttribute("hintergrundfarbe", item.HintergrundFarbe), new XAttribute("hintergrundimage", item.HintergrundImage), new XAttribute("animationsnummer", item.Animationsnummer), new XAttribute("animationsdauer", item.Animationsdauer), new XAttribute("animationsstart", item.Animationsstart), new XAttribute("opacity", item.Opacity.ToString(new CultureInfo("de-DE"))), new XAttribute("touchbuttons", item.Touchbuttons), new XAttribute("scalemode", item.ScaleMode), new XAttribute("nummerierung", item.Nummerierung), new XAttribute("usekinect", item.UseKinect), new XAttribute("flybacktimetouch", item.FlyBackTimeTouch), new XAttribute("flybacktimefullscreen", item.FlyBackTimeFullScreen), new XAttribute("checkbounds", item.CheckBounds), new XAttribute("checkboundspercent", item.CheckBoundsPercent.ToString(new CultureInfo("de-DE"))), new XAttribute("bringtofront", item.BringToFront), new XAttribute("transition", item.Transition), new XAttribute("autoplay", item.Autoplay), new XAttribute("autoplaytime", item.AutoplayTime), new XAttribute("translatedirection", item.TranslateDirection));
                
                return regionElement;
            }
            catch (Exception ex)
            {
                return new XElement("region");
            }
        }

        /// <summary>
        /// Writes the transition's id, fade type and duration as seconds plus "s". Each pair in
        /// Transitions becomes a transitionitem child with name and trans attributes, the form
        /// ToHeadTransition reads back.
        /// </summary>
        public static XElement GetXelement(this HeadTransition item)
        {
            try
            {
                XElement transitionElement = new XElement("transition", new XAttribute("id", item.Id), new XAttribute("fade", item.TransitionType), new XAttribute("dur", item.Duration.TotalSeconds.ToString() + "s"));

                foreach (KeyValuePair<string, string> transitionItem in item.Transitions)
                {
                    transitionElement.Add(new XElement("transitionitem", new XAttribute("name", transitionItem.Key), new XAttribute("trans", transitionItem.Value)));
                }

                return transitionElement;
            }
            catch (Exception ex)
            {
                return new XElement("transition");
            }
        }
        #endregion
    }
}
