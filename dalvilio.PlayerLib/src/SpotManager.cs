/*
 * Builds the display control ("spot") for a playlist item by checking the item's configuration
 * type and the player's per-type enable flags. GetElement(BodyExclParSeqXap) is the entry point
 * for a playlist item: it makes sure a config for the item's source is registered with
 * PlaylistManager, resolves the content folder and region, and hands off to GetElement(File). That
 * method picks the matching Get…Spot factory. Each factory returns an EmptyControl when its
 * content type is switched off in PlayerConfig and logs any exception. If no spot can be built,
 * the item's extracted content is deleted and unpacked again from its .xap archive.
 */
using dalvilio.Extern.Media;
using dalvilio.Extern.Objects;
using dalvilio.Media;
using dalvilio.PlayerLib.Controls.Empty;
using dalvilio.PlayerLib.Controls.Images;
using dalvilio.PlayerLib.Controls.News;
using dalvilio.PlayerLib.Controls.N24Nachrichten;
using dalvilio.PlayerLib.Controls.Video;
using dalvilio.PlayerLib.Controls.Web;
using dalvilio.PlayerLib.Controls.XPS;
using dalvilio.PlayerLib.Display;
using dalvilio.Settings.Configuration;
using System;
using System.IO;
using System.Windows;
using dalvilio.Extern.Playlist.Model;
using dalvilio.Extern.Enums;
using dalvilio.PlayerLib.Controls.ImageSlide;
using File = dalvilio.Media.File;

namespace dalvilio.PlayerLib
{
  /// <summary>
  /// Holds no per-instance state, so every call depends only on its arguments and on the shared
  /// PlayerConfig, PlaylistManager and DataManager singletons.
  /// </summary>
  public class SpotManager
  {
    #region Private Members

    private static readonly NLog.Logger ClassLogger = NLog.LogManager.GetCurrentClassLogger();

    // Singleton-Implementierung
    private static volatile SpotManager _instance;

    /// <summary>
    /// Der Spotmanager, singleton, um den Zugriff aus anderen Threads auf den gleichen Spotmanager zu garantieren
    /// Wird für das Vorladen benötigt um auf die einzelnen geladenen und ungeladenen Spots zuzugreifen
    /// </summary>
    public static SpotManager Instance
    {
      // Created on first access; later reads return the same cached instance.
      get { return _instance ?? (_instance = new SpotManager()); }
    }

    private SpotManager()
    {
    }

    #endregion

    /// <summary>
    /// A disabled URL type or a failed construction both give an EmptyControl, so this method never
    /// returns null.
    /// </summary>
    public BaseSpot GetUrlSpot(string psSpotPath, File objSpotConfig, HeadSwitchLayoutRegion region, Size seksize = default(Size))
    {
      try
      {
        if (!PlayerConfig.Settings.PlayerSettings.SpotSettings.UseUrl)
          return new EmptyControl(objSpotConfig, seksize);
        
        // The `as` cast passes null to the control if the config is not a Url; GetElement only
        // calls this for Url configs.
        return new WebControlCefSharp(objSpotConfig as Url, psSpotPath, region, seksize);
      }
      catch (Exception ex)
      {
        ClassLogger.Error(ex);
      }

      return new EmptyControl(objSpotConfig, seksize);
    }
    /// <summary>
    /// Erstellt einen Spot aus dem übergebenen Objekt
    /// </summary>
    /// <param name="objSpotConfig">Das Spotobjekt</param>
    /// <param name="psSpotPath">Der Pfad zu den Spotinhalten</param>
    /// <returns>Das Spotobjekt</returns>
    public BaseSpot GetHtmlSpot(string psSpotPath, File objSpotConfig, HeadSwitchLayoutRegion region, Size seksize = default(Size))
    {
      try
      {
        if (!PlayerConfig.Settings.PlayerSettings.SpotSettings.UseHtml)
          return new EmptyControl(objSpotConfig, seksize);

        return new WebControlCefSharp(objSpotConfig, psSpotPath, region, seksize);
      }
      catch (Exception ex)
      {
        ClassLogger.Error(ex);
      }

      return new EmptyControl(objSpotConfig, seksize);
    }
    /// <summary>
    /// Erstellt einen Spot aus dem übergebenen Objekt
    /// </summary>
    /// <param name="objSpotConfig">Das Spotobjekt</param>
    /// <param name="psSpotPath">Der Pfad zu den Spotinhalten</param>
    /// <returns>Das Spotobjekt</returns>
    public BaseSpot GetImageSpot(string psSpotPath, File objSpotConfig, Size seksize = default(Size))
    {
      try
      {
        if (!PlayerConfig.Settings.PlayerSettings.SpotSettings.UseImage)
          return new EmptyControl(objSpotConfig, seksize);
        
        return new ImageControl(objSpotConfig as Image, psSpotPath, seksize);
      }
      catch (Exception ex)
      {
        ClassLogger.Error(ex);
      }
      // Unlike the URL and HTML factories, an exception here yields null rather than an
      // EmptyControl, so callers must handle null.
      return null;
    }
    /// <summary>
    /// Erstellt einen Spot aus dem übergebenen Objekt
    /// </summary>
    /// <param name="objSpotConfig">Das Spotobjekt</param>
    /// <param name="psSpotPath">Der Pfad zu den Spotinhalten</param>
    /// <returns>Das Spotobjekt</returns>
    public BaseSpot GetVideoSpot(string psSpotPath, File objSpotConfig, Size seksize = default(Size))
    {
      try
      {
        if (!PlayerConfig.Settings.PlayerSettings.SpotSettings.UseVideo)
          return new EmptyControl(objSpotConfig, seksize);

        string videorender = PlayerConfig.Settings.PlayerSettings.VideoRender;
        // The match ignores case, so "Win" and "WIN" also select the Windows renderer. A null
        // VideoRender throws here, and the catch turns that into a null result.
        if (videorender.ToLower() == "win")
        {
          ClassLogger.Debug($"Return VideoControlWin - psSpotPath: {psSpotPath}");
          return new VideoControlWin(objSpotConfig as Video, psSpotPath, seksize);
        }
        if (videorender.ToLower() == "none")
        {
          ClassLogger.Debug($"Return VideoControlNone - psSpotPath: {psSpotPath}");
          // This renderer is built without the sector size.
          return new VideoControlNone(objSpotConfig as Video, psSpotPath);
        }

        ClassLogger.Debug($"Return VideoControlMedia - psSpotPath: {psSpotPath}");
        // Any value other than "win" or "none", including an empty string, falls back to this
        // renderer.
        return new VideoControlMedia(objSpotConfig as Video, psSpotPath);
      }
      catch (Exception ex)
      {
        ClassLogger.Error(ex);
      }
      return null;
    }
    /// <summary>
    /// Erstellt einen Spot aus dem übergebenen Objekt
    /// </summary>
    /// <param name="newsConfig">Das Spotobjekt</param>
    /// <param name="psSpotPath">Der Pfad zu den Spotinhalten</param>
    /// <returns>Das Spotobjekt</returns>
    public BaseSpot GetNewsSpot(string psSpotPath, News newsConfig, Size sectorSize)
    {
      try
      {
        // With no detailed settings, the existing scrolling values are kept. Only an undefined
        // direction is replaced by a left scroll with zero amount.
        if (newsConfig.NSettings.Settings == null)
        {
          if (newsConfig.ScrollingSettings.ScrollDirection == Direction.Undefined)
          {
            newsConfig.ScrollingSettings.ScrollDirection = Direction.Left;
            newsConfig.ScrollingSettings.ScrollAmount = 0;
          }
        }
        else
        {
          // The numeric direction 0, 1, 2 or 3 maps to Left, Up, Down or Right. Any other value
          // scrolls down.
          switch (newsConfig.NSettings.Settings.Direction)
          {
            case 0:
              newsConfig.ScrollingSettings.ScrollDirection = Direction.Left;
              break;
            case 1:
              newsConfig.ScrollingSettings.ScrollDirection = Direction.Up;
              break;
            case 2:
              newsConfig.ScrollingSettings.ScrollDirection = Direction.Down;
              break;
            case 3:
              newsConfig.ScrollingSettings.ScrollDirection = Direction.Right;
              break;
            default:
              newsConfig.ScrollingSettings.ScrollDirection = Direction.Down;
              break;
          }
          newsConfig.ScrollingSettings.TickSpeed = Time.FromMilliseconds(10);
          // The scroll step grows with the duration. For example, a duration of 50 gives 0.1 × 50
          // = 5 per 10 ms tick.
          newsConfig.ScrollingSettings.ScrollAmount = 0.1 * newsConfig.NSettings.Settings.Duration;
        }
        // The scrolling settings are written directly into newsConfig, so the changes persist on
        // the shared config object after this call.
        return new NewstickerControl(newsConfig, psSpotPath, sectorSize); //alter Newsticker
      }
      catch (Exception ex)
      {
        ClassLogger.Error(ex);
      }
      return null;
    }
    /// <summary>
    /// Erstellt einen Spot aus dem übergebenen Objekt
    /// </summary>
    /// <param name="objSpotConfig">Das Spotobjekt</param>
    /// <param name="psSpotPath">Der Pfad zu den Spotinhalten</param>
    /// <returns>Das Spotobjekt</returns>
    public BaseSpot GetXpsSpot(string psSpotPath, File objSpotConfig, Size seksize = default(Size))
    {
      try
      {
        if (!PlayerConfig.Settings.PlayerSettings.SpotSettings.UseXps)
          return new EmptyControl(objSpotConfig, seksize);

        return new XpsControl(objSpotConfig as Xps, psSpotPath, seksize);
      }
      catch (Exception ex)
      {
        ClassLogger.Error(ex);
      }
      return null;
    }
    /// <summary>
    /// Erstellt einen Spot aus dem übergebenen Objekt
    /// </summary>
    public BaseSpot GetImageSlideShowSpot(string psSpotPath, File objSpotConfig, Size seksize = default(Size))
    {
      try
      {
        if (!PlayerConfig.Settings.PlayerSettings.SpotSettings.UseImageSlide)
          return new EmptyControl(objSpotConfig, seksize);

        return new ImageSlideControl(objSpotConfig as ImageSlideShow, psSpotPath, seksize);
      }
      catch (Exception ex)
      {
        ClassLogger.Error(ex);
      }
      return null;
    }
    /// <summary>
    /// Erstellt einen Spot aus dem übergebenen N24 Nachrichten Widget Objekt
    /// </summary>
    public BaseSpot GetN24NachrichtenSpot(string psSpotPath, File objSpotConfig, Size seksize = default(Size))
    {
      try
      {
        if (!PlayerConfig.Settings.PlayerSettings.SpotSettings.UseN24Nachrichten)
          return new EmptyControl(objSpotConfig, seksize);

        //Hack sonst passt er die Bildpositionen nicht richtig an im RendererBase.cs GetAlignmentComponentLayout.
        objSpotConfig.Fill = eFill.Ignore;
        // These fill values are set on the passed config object itself, so they stay changed for
        // any later use of that config.
        objSpotConfig.FullScreenFill = eFill.Ignore;
        return new N24NachrichtenControl(objSpotConfig as N24News, psSpotPath, seksize);
      }
      catch (Exception ex)
      {
        ClassLogger.Error(ex);
      }
      return null;
    }

    public BaseSpot GetElement(string psSpotPath, File objSpotConfig, HeadSwitchLayoutRegion region, Size seksize = default(Size))
    {
      try
      {
        // The first matching type wins. A null config or a type with no case leaves the switch and
        // yields null.
        switch (objSpotConfig)
        {
          case Url _:
            return GetUrlSpot(psSpotPath, objSpotConfig, region, seksize);
          case Image _:
            return GetImageSpot(psSpotPath, objSpotConfig, seksize);
          case Video _:
            return GetVideoSpot(psSpotPath, objSpotConfig, seksize);
          case Html _:
            return GetHtmlSpot(psSpotPath, objSpotConfig, region, seksize);
          case News _:
            return GetNewsSpot(psSpotPath, objSpotConfig as News, seksize);
          case Xps _:
            return GetXpsSpot(psSpotPath, objSpotConfig, seksize);
          // Spot-editor content is rendered by the same web control as HTML.
          case SpotEditor _:
            return GetHtmlSpot(psSpotPath, objSpotConfig, region, seksize);
          case ImageSlideShow _:
            return GetImageSlideShowSpot(psSpotPath, objSpotConfig, seksize);
          case N24News _:
            return GetN24NachrichtenSpot(psSpotPath, objSpotConfig, seksize);
        }
      }
      catch (Exception ex)
      {
        ClassLogger.Error(ex);
        return null;
      }
      // Reached for unknown config types or a null config.
      return null;
    }

    public BaseSpot GetElement(BodyExclParSeqXap xap, Size seksize = default(Size))
    {
      try
      {
        // A missing config is registered on demand. If registration fails, the item is skipped
        // with null.
        if (!PlaylistManager.Instance.Configs.ContainsKey(xap.Source))
        {
          ClassLogger.Warn("No Config found for {0}", xap.Source);
          if (!PlaylistManager.Instance.AddConfig(xap.Source)) return null;
        }
        var slocalname = Path.GetFileNameWithoutExtension(xap.Source);
        // The content folder is the archive name without extension under ContentRoot. For example,
        // source "promo.xap" gives ContentRoot\promo.
        var sSpotPath = Path.Combine(PlayerConfig.Settings.PlayerSettings.ContentRoot, slocalname);

        // Only URL, HTML and spot-editor spots use this region.
        var region = PlaylistManager.Instance.GetRegionById(xap.Region);

        var xapObject = GetElement(sSpotPath, PlaylistManager.Instance.Configs[xap.Source], region, seksize);
        // A null result is taken to mean the unpacked content is unusable, which triggers the
        // rebuild below.
        if (xapObject != null) return xapObject;
        ClassLogger.Warn($"Xap wird erneut erstellt aus Datei: {sSpotPath}.xap");
        // The folder is removed recursively before unpacking, so no files from the previous
        // extraction remain. This call still returns null; a later call can use the freshly
        // extracted content.
        dalvilio.IOEx.Files.Directory.Delete(sSpotPath, true);
        DeZipXap($"{sSpotPath}.xap");
      }
      catch (Exception ex)
      {
        ClassLogger.Error(ex);
      }
      return null;
    }

    private void DeZipXap(string slocalfile)
    {
      try
      {
        // Path.GetExtension keeps the leading dot, so "promo.xap" splits into Name "promo" and
        // Extension ".xap". The archive password comes from DataManager.Instance.Mandant.
        var file = new dalvilio.IOEx.Files.File {Path = Path.GetDirectoryName(slocalfile), Name = Path.GetFileNameWithoutExtension(slocalfile), ZipPass = DataManager.Instance.Mandant, Extension = Path.GetExtension(slocalfile)};
        file.DeCompress();
      }
      catch (Exception ex)
      {
        // Extraction errors are only logged, so GetElement returns null as it would without the
        // rebuild.
        ClassLogger.ErrorException("Fehler beim entpacken der Xap.", ex);
      }
    }
  }
}
