/*
 * Draws a signature box as a Windows Forms control, composing a background, a centred signing line
 * with optional caption text, the stored signature image and a border on an off-screen bitmap in
 * the paint handler. A click or the Space key runs Sign, which toggles between unsigned and
 * signed. When unsigned, Sign asks SignatureOn subscribers for a bitmap; when signed, it asks
 * SignatureOff subscribers whether to clear the current one. The signature bitmap field is the
 * shared state: Sign, the Signature and Signed setters and the finalizer replace or dispose it.
 * Each change that alters the picture calls Invalidate so the paint handler redraws.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Library {
    /// <summary>
    /// Handlers return the bitmap to store as the signature; a null result leaves the control
    /// unsigned.
    /// </summary>
    public delegate Bitmap EventSignatureOn(object sender);
    /// <summary>
    /// Handlers return true to discard the current signature and false to keep it.
    /// </summary>
    public delegate bool EventSignatureOff(object sender);

    public class CtrlSignature : Control {
        // Variables dinámicas
        private BorderStyle my_border; // Estilo de borde
        private bool my_certify; // Bandera de certificado
        /// <summary>
        /// Fraction of the control height where the signing line is drawn, so 0.65 on a 100 px tall
        /// control gives y = 65.
        /// </summary>
        private float my_base; // Línea base
        /// <summary>
        /// Fraction of the control width that the signing line spans, centred horizontally.
        /// </summary>
        private float my_line; // Línea de firma
        /// <summary>
        /// Owned by the control: it is disposed whenever it is replaced or cleared, and the getter
        /// hands out copies instead.
        /// </summary>
        private Bitmap my_signature; // Firma
        // Eventos
        private EventSignatureOn my_signatureOn;
        private EventSignatureOff my_signatureOff;

        // Constructor
        public CtrlSignature() {
            // TabStop lets the control take focus, so Space reaches the KeyDown handler.
            TabStop = true;
            Paint += new PaintEventHandler(Ctrl_Paint);
            MouseMove += new MouseEventHandler(Ctrl_MouseMove);
            MouseDown += new MouseEventHandler(Ctrl_MouseDown);
            MouseLeave += new EventHandler(Ctrl_MouseLeave);
            KeyDown += new KeyEventHandler(Ctrl_KeyDown);

            my_border = BorderStyle.FixedSingle;
            my_certify = false;
            my_base = 0.65F;
            my_line = 0.9F;
            my_signature = null;
        }

        // Destructor
        ~CtrlSignature() {
            if (my_signature != null) {
                my_signature.Dispose();
                my_signature = null;
            }
        }

        // Propiedades
        public float Ratio {
            // A 300x100 control gives 3; a zero width or height gives 0 instead of dividing by
            // zero.
            get {
                float r = 0;
                if (Size.Width != 0 && Size.Height != 0) {
                    r = ((float)Size.Width) / Size.Height;
                }
                return r;
            }
        }
        public BorderStyle Border {
            get { return my_border; }
            set { my_border = value; Invalidate(); }
        }
        public bool Certify {
            get { return my_certify; }
            set { my_certify = value; }
        }
        public float Base {
            get { return my_base; }
            set { my_base = value; Invalidate(); }
        }
        public float Line {
            get { return my_line; }
            set { my_line = value; Invalidate(); }
        }
        public bool Signed {
            get {
                bool b = false;
                if (my_signature != null) {
                    b = true;
                }
                return b;
            }
            set {
                // Only false has an effect; assigning true changes nothing, since a signature only
                // comes from Sign or the Signature setter.
                if (!value && my_signature != null) {
                    my_signature.Dispose();
                    my_signature = null;
                    Invalidate();
                }
            }
        }
        public Bitmap Signature {
            get {
                Bitmap b = null;
                if (my_signature != null) {
                    // The caller gets a new copy it may dispose without touching the stored image.
                    b = new Bitmap(my_signature);
                }
                return b;
            }
            set {
                if (my_signature != null) {
                    my_signature.Dispose();
                    my_signature = null;
                }
                if (value != null) {
                    // The stored image is whatever Imaging.Signature returns for the input with
                    // white, the current Ratio and Base, so the result depends on the control size
                    // at assignment time.
                    my_signature = Imaging.Signature(value, Color.White, Ratio, Base);
                }
                Invalidate();
            }
        }

        // Eventos
        public event EventSignatureOn SignatureOn {
            add { my_signatureOn += value; }
            remove { my_signatureOn -= value; }
        }
        public event EventSignatureOff SignatureOff {
            add { my_signatureOff += value; }
            remove { my_signatureOff -= value; }
        }

        // Eventos
        private void Ctrl_Paint(object sender, PaintEventArgs e) {
            int width = Size.Width;
            int height = Size.Height;

            // Everything is drawn on this bitmap first and copied to the screen in a single
            // DrawImage at the end.
            Bitmap bitmap = new Bitmap(width, height);
            Graphics graphics = Graphics.FromImage(bitmap);

            // Colores de renderizado
            Color c1, c2, c3;
            if (Enabled) {
                c1 = Color.FromKnownColor(KnownColor.Window);
                c2 = Color.FromKnownColor(KnownColor.ControlText);
                c3 = Color.FromKnownColor(KnownColor.ControlText);
            } else {
                c1 = Color.FromKnownColor(KnownColor.Control);
                c2 = Color.FromKnownColor(KnownColor.GrayText);
                c3 = Color.FromKnownColor(KnownColor.GrayText);
            }

            // Pintar fondo
            Brush brush1 = new SolidBrush(c1);
            graphics.FillRectangle(brush1, 0, 0, width, height);
            brush1.Dispose();

            // Pintar línea de firma
            int w = (int)(my_line*Size.Width);
            int x = (Size.Width-w)/2;
            int y = (int)(my_base*Size.Height);
            Pen pen = new Pen(c2);
            graphics.DrawLine(pen, x, y, x+w, y);
            pen.Dispose();

            // Agregar texto
            if (Text.Length > 0) {
                // Generar datos de texto
                Size size = graphics.MeasureString(Text, Font).ToSize();

                // Agregar texto a la zona de la firma
                x = (width-size.Width)/2;
                // The caption starts at the line's y, so it sits just below the signing line,
                // centred on its measured width.
                Brush brush2 = new SolidBrush(c3);
                graphics.DrawString(Text, Font, brush2, x, y);
                brush2.Dispose();
            }

            // Dibujar firma
            if (my_signature != null) {
                Bitmap copy = new Bitmap(my_signature);
                // White pixels of the copy turn transparent so the background, line and caption
                // show through, while the stored bitmap stays untouched; the image is stretched to
                // the full control size.
                copy.MakeTransparent(Color.White);
                graphics.DrawImage(copy, 0, 0, width, height);
                copy.Dispose();
            }

            // Pintar el borde
            switch (my_border) {
            case BorderStyle.FixedSingle:
                Color c4 = Color.FromKnownColor(KnownColor.WindowFrame);
                Pen pen1 = new Pen(c4);
                // Width-1 and height-1 keep the 1-pixel outline inside the bitmap.
                graphics.DrawRectangle(pen1, 0, 0, width-1, height-1);
                pen1.Dispose();
                break;

            case BorderStyle.Fixed3D:
                Color c5 = Color.FromKnownColor(KnownColor.ControlDark);
                Color c6 = Color.FromKnownColor(KnownColor.ControlLight);
                Pen pen2 = new Pen(c5);
                Pen pen3 = new Pen(c6);
                // Top and left edges are drawn dark and right and bottom edges light.
                graphics.DrawLine(pen2, 0, 0, width-1, 0);
                graphics.DrawLine(pen3, width-1, 0, width-1, height-1);
                graphics.DrawLine(pen3, width-1, height-1, 0, height-1);
                graphics.DrawLine(pen2, 0, height-1, 0, 0);
                pen2.Dispose();
                pen3.Dispose();
                break;
            }

            // Mostrar imagen
            graphics.Dispose();
            e.Graphics.DrawImage(bitmap, 0, 0);
            bitmap.Dispose();
        }

        // Manejadores
        private void Ctrl_MouseMove(Object sender, MouseEventArgs e) {
            if (Enabled) {
                // The hand cursor only appears while the control is enabled.
                Cursor = Cursors.Hand;
            }
        }
        private void Ctrl_MouseDown(Object sender, MouseEventArgs e) {
            if (Enabled) {
                Focus();
                Sign();
            }
        }
        private void Ctrl_MouseLeave(Object sender, EventArgs e) {
            // Clearing Cursor drops the hand cursor set on mouse move.
            Cursor = null;
        }
        private void Ctrl_KeyDown(Object sender, KeyEventArgs e) {
            switch (e.KeyCode) {
            case Keys.Space:
                // Space runs Sign the same way a click does, and Handled stops further processing
                // of the key.
                Sign();
                e.Handled = true;
                break;
            }
        }

        // Subrutinas
        private void Sign() {
            // When unsigned, the bitmap from SignatureOn is stored as returned, without going
            // through Imaging.Signature, and the control then owns it. When signed, SignatureOff
            // decides whether to dispose the image. Without subscribers nothing changes. With
            // several subscribers, only the last handler's return value counts.
            if (my_signature == null) {
                if (my_signatureOn != null) {
                    Bitmap bitmap = my_signatureOn(this);
                    if (bitmap != null) {
                        my_signature = bitmap;
                        Invalidate();
                    }
                }
            } else {
                if (my_signatureOff != null) {
                    if (my_signatureOff(this)) {
                        my_signature.Dispose();
                        my_signature = null;
                        Invalidate();
                    }
                }
            }
        }
    }
}
