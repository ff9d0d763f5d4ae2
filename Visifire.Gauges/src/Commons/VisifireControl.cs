using System.Windows.Controls;
using System.Windows.Media;

namespace Visifire.Commons
{
    /// <summary>
    /// Base control of the Visifire controls
    /// </summary>
    public class VisifireControl : Control
    {
        /// <summary>
        /// Whether effects such as shadows are drawn: only where the graphics hardware runs pixel
        /// shaders, since WPF would otherwise draw them in software.
        /// </summary>
        public static bool IsMediaEffectsEnabled
        {
            get { return RenderCapability.IsPixelShaderVersionSupported(2, 0); }
        }
    }
}
