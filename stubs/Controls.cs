// Stand-ins for the platform's window and notice controls (UFIDA.U8.Controls). A Form keeps the
// forms shown and not yet closed, so a caller can reach an open dialog as a user would; a notice
// is written to standard output.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace UFIDA.U8.Controls
{
    public class Form
    {
        private static readonly List<Form> openForms = new List<Form>();
        private bool? dialogResult;

        /// <summary>
        /// The forms shown and not yet closed, in the order they were shown.
        /// </summary>
        public static ReadOnlyCollection<Form> OpenForms
        {
            get { return openForms.AsReadOnly(); }
        }

        public object Content { get; set; }

        public string Title { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        /// <summary>
        /// Setting a result closes the form, as a child window does.
        /// </summary>
        public bool? DialogResult
        {
            get { return this.dialogResult; }
            set
            {
                this.dialogResult = value;
                if (value.HasValue)
                {
                    this.Close();
                }
            }
        }

        public event EventHandler Closed;

        public void Show()
        {
            if (!openForms.Contains(this))
            {
                openForms.Add(this);
            }
        }

        /// <summary>
        /// Closes an open form and raises Closed.
        /// </summary>
        public void Close()
        {
            if (openForms.Remove(this) && this.Closed != null)
            {
                this.Closed(this, EventArgs.Empty);
            }
        }
    }

    public static class MessageDialog
    {
        public static void Notify(string text)
        {
            Console.WriteLine(text);
        }
    }
}
