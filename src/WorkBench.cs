using System.IO;
using System.Windows.Forms;

namespace GeoExpert
{
    // Fenêtre principale : affiche le texte du fichier ouvert
    public class WorkBench : Form
    {
        public WorkBench(string fileName)
        {
            TextBox textBox = new TextBox();
            textBox.Multiline = true;
            textBox.ReadOnly = true;
            textBox.ScrollBars = ScrollBars.Both;
            textBox.Dock = DockStyle.Fill;
            Controls.Add(textBox);
            Text = "GeoExpert";

            // Sans fichier la fenêtre reste vide; une erreur de lecture remonte à Program.Main.
            if (fileName != null)
            {
                textBox.Text = File.ReadAllText(fileName);
                Text = "GeoExpert - " + Path.GetFileName(fileName);
            }
        }
    }
}
