using dalvilio.PlayerLib.API.Player;

namespace dalvilio.PlayerLib.API.Plugins {


	/// <summary>
	///Die PlayerAPI greift auf die einzelnen Player zu und
	///greift je nach Bedarf auf die einzellnen Funktionen des
	///Players zu. Statische abfragen werden auf der API zwischengELagert,
	///dynamische Abfragen werden an den Player weitergeleitet und
	/// ausgeführt.
	/// </summary>
	public interface IPlugin {
		/// <summary>
		/// These are get-only, so a plugin reports them and the host cannot change them.
		/// </summary>
		string Name { get; }
		string Version { get; }
		string Description { get; }

		/// <summary>
		/// Starten des Plugins
		/// </summary>
		/// <param name="player">Gibt den PlayerObject an das Plugin zurück</param>
		void InitPlugin(IPlayerApi player);
	}
}
