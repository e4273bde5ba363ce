/*
 * Shows a form hosting one CtrlSignature, sized in code, where signing asks the user for an image
 * file and clearing asks for confirmation. If a path is given as the first argument, that image
 * becomes the signature after the box has its size and before the message loop starts.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Library;

namespace Example {
    public static class Program {
        // Formulario con un recuadro de firma
        [STAThread]
        public static void Main(string[] args) {
            Form form = new Form();
            form.Text = "CtrlSignature";
            CtrlSignature box = new CtrlSignature();
            box.Location = new Point(20, 20);
            box.Size = new Size(300, 100);
            box.Text = "Firma del cliente";
            box.SignatureOn += Box_SignatureOn;
            box.SignatureOff += Box_SignatureOff;
            form.Controls.Add(box);
            form.ClientSize = new Size(340, 140);

            // Firma guardada: se carga con el recuadro ya de su tamaño
            if (args.Length > 0) {
                Bitmap bitmap = new Bitmap(args[0]);
                box.Signature = bitmap;
                bitmap.Dispose();
            }
            Application.Run(form);
        }

        // Manejadores
        private static Bitmap Box_SignatureOn(object sender) {
            Bitmap bitmap = null;
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "Imágenes|*.png;*.bmp;*.jpg;*.gif|Todos|*.*";
            // Cancelling leaves null, and the tests show a null answer keeps the box unsigned.
            if (dialog.ShowDialog() == DialogResult.OK) {
                bitmap = new Bitmap(dialog.FileName);
            }
            dialog.Dispose();
            return bitmap;
        }
        private static bool Box_SignatureOff(object sender) {
            // Only Yes lets the box drop its signature.
            return MessageBox.Show("¿Borrar la firma?", "Firma", MessageBoxButtons.YesNo) == DialogResult.Yes;
        }
    }
}
