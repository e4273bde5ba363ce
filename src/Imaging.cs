using System;
using System.Drawing;

namespace Library {
    public static class Imaging {
        // Firma ajustada a la proporción del control
        public static Bitmap Signature(Bitmap image, Color color, float ratio, float @base) {
            // The canvas is just large enough for the image, at its own size and centred across,
            // to stand on the line at base of the height; ratio is 0 while the control has no
            // size, and the image's own width is kept then.
            float h = image.Height/@base;
            if (ratio > 0) {
                h = Math.Max(h, image.Width/ratio);
            }
            int height = (int)Math.Round(h);
            int width = (ratio > 0) ? (int)Math.Round(h*ratio) : image.Width;

            // Pintar fondo e imagen
            Bitmap bitmap = new Bitmap(width, height);
            Graphics graphics = Graphics.FromImage(bitmap);
            graphics.Clear(color);
            int x = (width-image.Width)/2;
            int y = (int)Math.Round(@base*height)-image.Height;
            graphics.DrawImage(image, x, y, image.Width, image.Height);
            graphics.Dispose();
            return bitmap;
        }
    }
}
