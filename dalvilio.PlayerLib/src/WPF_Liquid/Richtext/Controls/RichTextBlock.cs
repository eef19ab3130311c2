using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using NLog;

namespace dalvilio.PlayerLib.WPF_Liquid.Richtext.Controls
{
    /// <summary>
    /// Read-only display of a playlist text: XAML flow content (FlowDocument, Section, Paragraph)
    /// or RTF as saved by the rich text editor, anything else as plain text.
    /// </summary>
    public class RichTextBlock : RichTextBox
    {
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Display only: no editing, no focus, and mouse input passes through to whatever lies
        /// beneath.
        /// </summary>
        public RichTextBlock()
        {
            IsReadOnly = true;
            Focusable = false;
            IsHitTestVisible = false;
            BorderThickness = new Thickness(0);
            Background = null;
            VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
            HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
        }

        public void SetRichTextContent(string text)
        {
            // A fresh document first, so earlier text never remains, not even for empty or
            // whitespace input.
            Document = new FlowDocument();
            if (string.IsNullOrWhiteSpace(text)) return;
            try
            {
                // Leading whitespace is ignored only for detecting the format; the plain-text
                // fallback shows the original text.
                var trimmed = text.TrimStart();
                if (trimmed.StartsWith(@"{\rtf", StringComparison.Ordinal))
                {
                    var range = new TextRange(Document.ContentStart, Document.ContentEnd);
                    using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(trimmed)))
                        range.Load(stream, DataFormats.Rtf);
                    return;
                }

                if (trimmed.StartsWith("<", StringComparison.Ordinal))
                {
                    // Any XAML root other than these three, for example a control, falls through
                    // and the markup is shown as plain text.
                    switch (XamlReader.Parse(trimmed))
                    {
                        case FlowDocument document:
                            Document = document;
                            return;
                        case Block block:
                            Document.Blocks.Add(block);
                            return;
                        case Inline inline:
                            Document.Blocks.Add(new Paragraph(inline));
                            return;
                    }
                }
            }
            catch (Exception ex)
            {
                // Broken RTF or XAML ends up here and is shown as plain text with its markup
                // visible.
                ClassLogger.Warn(ex, "Text is no rich text, shown as plain text");
            }

            // Reached after a parse error and for unmatched XAML roots; it replaces any partly
            // loaded document.
            Document = new FlowDocument(new Paragraph(new Run(text)));
        }
    }
}
