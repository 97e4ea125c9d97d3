/*
 * Five stretch choices, the first four named like the framework's Stretch values.
 */
using System.Windows;
using System.Windows.Controls;

namespace LanroVik.Controls
{
    public enum TBImageStretch
    {
        None,

        Fill,

        Uniform,

        UniformToFill,

        UniformToFillAlignCenter,
    }
    
}
