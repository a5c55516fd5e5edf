using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SpanHWService
{
    /// <summary>
    /// Present a simple button with a background image and a content text. 
    /// The content text is placed in the center of the image 
    /// </summary>
    public class ImageButton : System.Windows.Controls.Button
    {
        /// <summary>
        /// The IconImage dependency property 
        /// </summary>
        public static readonly DependencyProperty IconImageProperty;
        /// <summary>
        /// Set the image used to decorate the button 
        /// </summary>
        public ImageSource IconImage
        {
            // Both accessors go through the dependency property, so bindings, styles and templates
            // can supply the image. The default is null, meaning no image.
            set { SetValue(IconImageProperty, value); }
            get { return (ImageSource)GetValue(IconImageProperty); }
        }

        /// <summary>
        /// The static constructor runs once per type before any instance, so the property is
        /// registered exactly once.
        /// </summary>
        static ImageButton()
        {

            // Register the IconImage dependency property 
            IconImageProperty = DependencyProperty.Register("IconImage",
                                           typeof(ImageSource),
                                                          typeof(ImageButton),
                                                          new PropertyMetadata(null));

            // The default value for the DefaultStyleKeyProperty is 
            // inherited from the base class and therefore needs to be 
            // overwritten to set the default style. 

            DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageButton),
                new FrameworkPropertyMetadata(typeof(ImageButton)));

        }
    }
}
