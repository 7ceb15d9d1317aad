// Stand-ins for the Silverlight runtime (System.Windows, System.Windows.Controls,
// System.Windows.Resources): embedded resources named "Assembly;component/path", loading a
// component's XAML (its x:Name'd elements, their texts and Click handlers), the controls that the
// library's XAML names, and a message box that writes to standard output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Resources;
using System.Xml.Linq;

namespace System.Windows
{
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedEventArgs : EventArgs
    {
    }

    public enum MessageBoxButton
    {
        OK
    }

    public enum MessageBoxResult
    {
        OK
    }

    public static class MessageBox
    {
        /// <summary>
        /// Writes the text to standard output and returns OK at once, unlike Silverlight, whose
        /// MessageBox shows a modal dialog and waits for the user.
        /// </summary>
        public static MessageBoxResult Show(string messageBoxText)
        {
            Console.WriteLine(messageBoxText);
            return MessageBoxResult.OK;
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            Console.WriteLine(caption + ": " + messageBoxText);
            return MessageBoxResult.OK;
        }
    }

    public class Application
    {
        private static readonly XNamespace XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";

        /// <summary>
        /// The resource that "Assembly;component/path" names, embedded under its path; null when
        /// there is none.
        /// </summary>
        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            string[] parts = uriResource.OriginalString.TrimStart('/').Split(new string[] { ";component/" }, StringSplitOptions.None);
            Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == parts[0]);
            Stream stream = assembly == null || parts.Length < 2 ? null : assembly.GetManifestResourceStream(parts[1]);
            return stream == null ? null : new StreamResourceInfo(stream);
        }

        /// <summary>
        /// Reads the component's XAML: creates each x:Name'd element for FindName, sets its Text or
        /// Content, and joins its Click to the component's method of that name.
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            // Unlike Silverlight, which builds the whole element tree from the XAML and sets its
            // properties, this stub creates only the x:Name'd elements and sets only Text, Content
            // and Click. The component must be a UserControl or the cast throws.
            UserControl control = (UserControl)component;
            XElement root;
            using (StreamReader reader = new StreamReader(GetResourceStream(resourceLocator).Stream))
            {
                root = XElement.Parse(reader.ReadToEnd());
            }
            foreach (XElement element in root.DescendantsAndSelf())
            {
                XAttribute name = element.Attribute(XamlNamespace + "Name");
                if (name == null)
                {
                    continue;
                }
                Type type = typeof(UserControl).Assembly.GetType("System.Windows.Controls." + element.Name.LocalName, true);
                FrameworkElement created = (FrameworkElement)Activator.CreateInstance(type);
                created.Name = name.Value;
                TextBox textBox = created as TextBox;
                if (textBox != null)
                {
                    textBox.Text = (string)element.Attribute("Text") ?? string.Empty;
                }
                Button button = created as Button;
                if (button != null)
                {
                    button.Content = (string)element.Attribute("Content");
                    string click = (string)element.Attribute("Click");
                    if (click != null)
                    {
                        MethodInfo handler = component.GetType().GetMethod(click, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                        button.Click += (RoutedEventHandler)Delegate.CreateDelegate(typeof(RoutedEventHandler), component, handler);
                    }
                }
                control.RegisterName(created);
            }
        }
    }

    public class FrameworkElement
    {
        public string Name { get; set; }
    }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        public StreamResourceInfo(Stream stream)
        {
            this.Stream = stream;
        }

        public Stream Stream { get; private set; }
    }
}

namespace System.Windows.Controls
{
    public class UserControl : FrameworkElement
    {
        private readonly Dictionary<string, FrameworkElement> names = new Dictionary<string, FrameworkElement>();

        public object FindName(string name)
        {
            FrameworkElement element;
            return this.names.TryGetValue(name, out element) ? element : null;
        }

        internal void RegisterName(FrameworkElement element)
        {
            this.names[element.Name] = element;
        }
    }

    public class Grid : FrameworkElement
    {
    }

    public class TextBox : FrameworkElement
    {
        public string Text { get; set; }
    }

    public class Button : FrameworkElement
    {
        public object Content { get; set; }

        public event RoutedEventHandler Click;

        /// <summary>
        /// Presses the button as a user would: raises Click.
        /// </summary>
        public void PerformClick()
        {
            if (this.Click != null)
            {
                this.Click(this, new RoutedEventArgs());
            }
        }
    }
}
