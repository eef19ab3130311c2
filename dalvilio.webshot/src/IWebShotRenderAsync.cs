using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;

namespace dalvilio.webshot
{
    /// <summary>
    /// Interface for implementig a background rendering engine for webshot-service
    /// </summary>
    /// <seealso cref="System.IDisposable" />
    /// <seealso cref="System.IDisposable" />
    public interface IWebShotRenderAsync : IDisposable
    {
        /// <summary>
        /// Gets the act uri.
        /// </summary>
        /// <value>The act uri.</value>
        Uri ActUri { get; }


        /// <summary>
        /// Navigates the specified URL.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <returns>Task.</returns>
        Task Navigate(Uri url);
        /// <summary>
        /// Resizes the specified width.
        /// </summary>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <returns>Task.</returns>
        Task Resize(int width, int height);
        /// <summary>
        /// Gets the size of the full.
        /// </summary>
        /// <param name="rsize">The rsize.</param>
        /// <returns>Task&lt;Size&gt;.</returns>
        Task<Size> GetFullSize(Size rsize);


        /// <summary>
        /// Renders and returns the bitmapsource
        /// </summary>
        /// <returns>Task&lt;System.Windows.Media.Imaging.BitmapSource&gt;.</returns>
        Task<BitmapSource> RenderAsync();
        /// <summary>
        /// Moves the render viewport to a pixel offset, so the tiles of a page larger than the view
        /// can be captured one at a time.
        /// </summary>
        void ScrollTo(int xpos, int ypos);

        /// <summary>
        /// Sets the transparent.
        /// </summary>
        void SetTransparent();
    }
}
