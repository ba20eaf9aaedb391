/*
 * A WPF pixel-shader effect with one sampler input, Input1 in register 0; the static constructor
 * registers it and points the shared shader at InverterEffect.ps in the FxDemo.Effects assembly's
 * resources before any instance exists.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace FxDemo.Effects
{
  /// <summary>
  /// Inverts the colour and keeps alpha, for the reader's Night view. All instances share one shader.
  /// </summary>
  public class InverterEffect : ShaderEffect
  {
    private static PixelShader _pixelShader = new PixelShader();
    public static readonly DependencyProperty Input1Property;
    static InverterEffect()
    {
      Input1Property = RegisterPixelShaderSamplerProperty("Input1", typeof (InverterEffect), 0);
      _pixelShader.UriSource = new System.Uri("pack://application:,,,"+"/FxDemo.Effects;component/"+"InverterEffect.ps");
    }

    public InverterEffect()
    {
      PixelShader = _pixelShader;
      // Pushes the sampler's current value to the shader, so a new instance is bound before Input1
      // is ever set.
      UpdateShaderValue(Input1Property);
    }

    [System.ComponentModel.Browsable(false)]
    public Brush Input1
    {
      get {
        return (Brush) GetValue(Input1Property);
      }
      set {
        SetValue(Input1Property, value);
      }
    }
  }
}
