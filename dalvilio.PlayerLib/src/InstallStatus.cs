/*
 * Four outcomes: nothing to update, success, failed uninstall, failed reinstall.
 */
namespace dalvilio.PlayerLib {
	public enum InstallStatus {
		NoUpdates,
		Success,
		FailedUninstall,
		FailedReinstall
	}
}
