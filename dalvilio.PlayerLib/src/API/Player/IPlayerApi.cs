using System.Collections.Generic;
using System.Windows;
using dalvilio.Extern.Playlist.Model;
using dalvilio.PlayerLib.API.Plugins;
using dalvilio.PlayerLib.Display;

namespace dalvilio.PlayerLib.API.Player {
	/// <summary>
	/// Grundsammlung der vorhandenen Befehle des Players um diese über eine Inteface anzuwenden.
	/// </summary>
	public interface IPlayerApi {
		/// <summary>
		/// Gibt die aktuelle Größe des Bildschirms an.
		/// </summary>
		/// <returns></returns>
		Size GetFullScreenDimensionAsync();

		/// <summary>
		/// Despite the Async suffix, no member returns a Task. Each call runs and returns directly,
		/// so nothing here can be awaited.
		/// </summary>
		Playlist GetActualPlaylistAsync();

		List<string> GetPlaylistNamesAsync();

		List<BodyExclParSeq> GetSequenzesAsync();

		/// <summary>
		/// Holt die Sektoren zurück.
		/// </summary>
		/// <returns></returns>
		List<BaseSektor> GetSektorenAsync();

		void SektorFullscreenAsync(string sektorid);

		/// <summary>
		/// Startet ein Update der Playlist unmittelbar (ContentUpdate, SektorenUpdate). Evtl vorhandene Einstellungen wie z. b. Bildschirmzeit oder Flyback werden nicht zurückgesetzt!
		/// </summary>
		/// <returns></returns>
		void ForceUpdateAsync();

		/// <summary>
		/// The first part of the name says how spot is read (XapId or Spotid). The second part says
		/// how sektor is read (id or name).
		/// </summary>
		void ChangeSpotbyXapIdAndSektoridAsync(string spot, string sektor);

		void ChangeSpotbySpotidAndSektoridAsync(string spot, string sektor);

		void ChangeSpotbyXapIdAndSektornameAsync(string spot, string sektor);

		void ChangeSpotbySpotidAndSektornameAsync(string spot, string sektor);

		/// <summary>
		/// Each ById/ByName pair does the same action. ById expects the sector id and ByName the
		/// sector name.
		/// </summary>
		void SektorShowByIdAsync(string sektor);

		void SektorShowByNameAsync(string sektor);

		void SektorHideByIdAsync(string sektor);

		void SektorHideByNameAsync(string sektor);

		void SektorNextByIdAsync(string sektor);

		void SektorNextByNameAsync(string sektor);

		void SektorLastByIdAsync(string sektor);

		void SektorLastByNameAsync(string sektor);

		void SektorPauseByIdAsync(string sektor);

		void SektorPauseByNameAsync(string sektor);

		void SektorPlayByIdAsync(string sektor);

		void SektorPlayByNameAsync(string sektor);

		void PlayerUseKeyAsync(bool altdown, bool strdown, string key);

		void LoadSequenzInSektorByNameAsync(string sektorname, string sequenzname);

		/// <summary>
		/// seconds is a count of seconds, as in the playlist flyback methods below.
		/// </summary>
		void LoadSequenzInSektorByNameFlybackAsync(string sektorname, string sequenzname, int seconds);

		/// <summary>
		///
		/// </summary>
		/// <param name="sektorname"></param>
		/// <param name="sequenzname"></param>
		/// <param name="seconds"></param>
		/// <param name="backsequenzname">Die Hintergrundsequenz wird bis nur zum Starttermin immer angezeigt.</param>
		/// <returns></returns>
		void LoadSequenzInSektorByNameFlybackNameAsync(string sektorname, string sequenzname, int seconds, string backsequenzname);

		/// <summary>
		/// Unloadet die aktuelle Playlist und zeigt stattdessen das Backfillimage oder die letzte Playlist an. Wenn eine gültige Playlist vorhanden ist (aus der Hauptkonsole geladen) wird diese, wenn vorhanden, sofort wieder aktiviert.
		/// </summary>
		/// <returns></returns>
		void UnloadPlaylistAsync();

		/// <summary>
		/// Lädt eine gegebene Playlist
		/// </summary>
		/// <param name="playlistname"></param>
		/// <returns></returns>
		void LoadPlayListAsync(string playlistname);

		/// <summary>
		/// Läd eine Playlist nachdem ein fixer Wert an Sekunden verstrichen ist. Sobald die Zeit vorrum ist wird die zuletzt aktive Playlist wieder geladen.
		/// </summary>
		/// <param name="playlistname"></param>
		/// <param name="seconds"></param>
		/// <returns></returns>
		void LoadPlayListFlybackAsync(string playlistname, int seconds);

		/// <summary>
		/// Läd eine Playlist nachdem ein fixer Wert an Sekunden verstrichen ist. Sobald die Zeit vorrum ist wird die zuletzt aktive Playlist wieder geladen.
		/// </summary>
		/// <param name="playlistname"></param>
		/// <param name="seconds"></param>
		/// <param name="backplaylistname">Die Hintergrundsequenz wird bis nur zum Starttermin immer angezeigt.</param>
		/// <returns></returns>
		void LoadPlayListFlybackNameAsync(string playlistname, int seconds, string backplaylistname);

		/// <summary>
		/// Simuliert ein Wisch über den Bildschirm. Der Mequinatoreffekt wird zurückgesetzt
		/// </summary>
		/// <returns></returns>
		void TouchOccuredAsync();

		/// <summary>
		/// Setzt den Sektor in die Ursprungsposition
		/// </summary>
		/// <param name="sektorid"></param>
		/// <returns></returns>
		void SetStdPositionAsync(string sektorid);
	}
}
