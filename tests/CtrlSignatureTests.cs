/*
 * Exercises CtrlSignature through a nested subclass that fixes its size at 300x100 and calls its
 * protected mouse, key and drawing methods directly, so no form or real input is needed. Snapshots
 * are checked pixel by pixel against system colours, and Ink supplies solid black images so every
 * black pixel can be traced to the signature. The three tests cover painting, signing and clearing
 * through the SignatureOn and SignatureOff events, and how an assigned image is fitted and copied.
 */
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace Library.Tests {
    public class CtrlSignatureTests {
        // Control de 300x100 que recibe clics y teclas como lo haría en un formulario
        private class Box : CtrlSignature {
            public Box() {
                Size = new Size(300, 100);
            }
            public void Press() {
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));
            }
            public void Space() {
                OnKeyDown(new KeyEventArgs(Keys.Space));
            }
            public Bitmap Draw() {
                Bitmap bitmap = new Bitmap(Width, Height);
                DrawToBitmap(bitmap, new Rectangle(0, 0, Width, Height));
                return bitmap;
            }
        }

        private static Bitmap Ink(int width, int height) {
            Bitmap bitmap = new Bitmap(width, height);
            Graphics graphics = Graphics.FromImage(bitmap);
            graphics.Clear(Color.Black);
            graphics.Dispose();
            return bitmap;
        }

        private static void Pixel(Color expected, Bitmap bitmap, int x, int y) {
            // Compares ARGB values because Color equality also checks whether a colour is named,
            // which a system colour is and a pixel read back is not.
            Assert.Equal(expected.ToArgb(), bitmap.GetPixel(x, y).ToArgb());
        }

        /// <summary>
        /// Scans only columns 100 to 199 over rows top up to bottom minus one, stopping at the
        /// first match; an empty row range yields false.
        /// </summary>
        private static bool Inked(Bitmap bitmap, Color color, int top, int bottom) {
            for (int y = top; y < bottom; y++) {
                for (int x = 100; x < 200; x++) {
                    if (bitmap.GetPixel(x, y).ToArgb() == color.ToArgb()) {
                        return true;
                    }
                }
            }
            return false;
        }

        [Fact]
        public void Paints_line_caption_signature_and_border() {
            Box box = new Box();
            box.Text = "Firma";
            Bitmap b = box.Draw();
            // With no signature, the line sits on row 65 and spans x = 15 to 285 but not x = 10.
            // The caption is inked in rows 66 to 94 and nowhere above, and the corners carry the
            // frame colour.
            Pixel(SystemColors.Window, b, 150, 30);
            Pixel(SystemColors.ControlText, b, 15, 65);
            Pixel(SystemColors.ControlText, b, 285, 65);
            Pixel(SystemColors.Window, b, 10, 65);
            Assert.True(Inked(b, SystemColors.ControlText, 66, 95));
            Assert.False(Inked(b, SystemColors.ControlText, 1, 65));
            Pixel(SystemColors.WindowFrame, b, 0, 0);
            Pixel(SystemColors.WindowFrame, b, 299, 99);

            // La firma se dibuja encima y su blanco deja ver la línea
            box.Signature = Ink(130, 65);
            b = box.Draw();
            Pixel(Color.Black, b, 150, 30);
            Pixel(SystemColors.Window, b, 50, 30);
            Pixel(SystemColors.ControlText, b, 20, 65);

            box.Border = BorderStyle.Fixed3D;
            b = box.Draw();
            Pixel(SystemColors.ControlDark, b, 0, 50);
            Pixel(SystemColors.ControlLight, b, 299, 50);
            Pixel(SystemColors.ControlLight, b, 150, 99);

            box.Border = BorderStyle.None;
            box.Signed = false;
            Pixel(SystemColors.Window, box.Draw(), 0, 0);

            box.Enabled = false;
            b = box.Draw();
            Pixel(SystemColors.Control, b, 150, 30);
            Pixel(SystemColors.GrayText, b, 150, 65);
            Assert.True(Inked(b, SystemColors.GrayText, 66, 95));
        }

        [Fact]
        public void Click_and_space_sign_and_clear_through_the_host() {
            Box box = new Box();
            box.Press();
            Assert.False(box.Signed);

            Bitmap given = null;
            // The lambda captures given, so each later assignment changes what the next request
            // returns.
            box.SignatureOn += sender => given;
            box.Press();
            Assert.False(box.Signed);
            given = Ink(10, 10);
            box.Space();
            Assert.True(box.Signed);
            Assert.Equal(new Size(10, 10), box.Signature.Size);

            bool clear = false;
            int asked = 0;
            box.SignatureOff += sender => { asked++; return clear; };
            box.Press();
            Assert.True(box.Signed);
            clear = true;
            box.Space();
            Assert.False(box.Signed);
            // One call for each press or space made while signed; the first call returned false,
            // so the signature stayed.
            Assert.Equal(2, asked);

            box.Enabled = false;
            box.Press();
            Assert.False(box.Signed);
        }

        [Fact]
        public void Signature_is_fitted_standing_on_the_line() {
            Box box = new Box();
            Bitmap image = Ink(130, 65);
            box.Signature = image;
            Bitmap s = box.Signature;
            Assert.Equal(new Size(300, 100), s.Size);
            // (300 - 130) / 2 = 85, so the centred ink spans columns 85 to 214 and rows 0 to 64,
            // resting on row 65 where the line is drawn.
            Pixel(Color.Black, s, 85, 0);
            Pixel(Color.Black, s, 214, 64);
            Pixel(Color.White, s, 84, 0);
            Pixel(Color.White, s, 215, 64);
            Pixel(Color.White, s, 150, 65);
            Pixel(Color.Black, image, 0, 0);
            Assert.Equal(new Size(130, 65), image.Size);

            // El getter entrega una copia nueva cada vez
            s.SetPixel(150, 30, Color.Red);
            Pixel(Color.Black, box.Signature, 150, 30);

            box.Signature = Ink(600, 100);
            s = box.Signature;
            // A 6:1 image is wider than the control's 3:1, so the canvas grows to 600x200. The 100
            // ink rows run from 30 to 129 and end at row 130 of 200, the same place as row 65 of
            // 100.
            Assert.Equal(new Size(600, 200), s.Size);
            Pixel(Color.White, s, 300, 29);
            Pixel(Color.Black, s, 300, 30);
            Pixel(Color.Black, s, 300, 129);
            Pixel(Color.White, s, 300, 130);

            // Sin tamaño el ratio es 0 y se conserva el ancho de la imagen
            CtrlSignature empty = new CtrlSignature();
            empty.Signature = Ink(130, 65);
            Assert.Equal(new Size(130, 100), empty.Signature.Size);

            // Ya mostrado, cada cambio desde el código lo vuelve a pintar
            int painted = 0;
            // The handle is created first so that invalidation raises Invalidated. The test
            // expects three repaints over the four changes below, with Signed = true leaving the
            // box unsigned.
            box.CreateControl();
            box.Invalidated += (sender, e) => painted++;
            box.Signature = null;
            Assert.False(box.Signed);
            box.Signature = image;
            box.Signed = false;
            Assert.False(box.Signed);
            box.Signed = true;
            Assert.False(box.Signed);
            Assert.Equal(3, painted);
        }
    }
}
