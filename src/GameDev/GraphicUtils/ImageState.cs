using Microsoft.Xna.Framework.Graphics;

namespace GameDev.GraphicUtils
{
    /// <summary>
    /// The image a sprite shows; it stands wherever a Texture2D is wanted.
    /// </summary>
    public class ImageState
    {
        private readonly GameImage _image;

        public ImageState(GameImage image)
        {
            _image = image;
        }

        public static implicit operator Texture2D(ImageState imageState)
        {
            return imageState._image.Texture;
        }
    }
}
