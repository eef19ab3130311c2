/*
 * Edit kinds: XAML or content inserts, deletes, format changes, table rows and columns.
 */
namespace dalvilio.PlayerLib.WPF_Liquid.Richtext.Components
{
	public enum HistoryCommand
	{
		InsertXAML,
		InsertContent,
		Delete,
		FormatChange,
		InsertRow,
		InsertColumn,
		DeleteRow,
		DeleteColumn
	}
}
