/*
 * Wraps a compiled pixel shader as a WPF effect with one brush input and one numeric setting. The
 * static constructor binds both properties to shader registers and points the shared shader at its
 * resource. Each instance then attaches that shader and pushes the starting values.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace FxDemo.Effects
{
  public class LithEffect : ShaderEffect
  {
    private static PixelShader _pixelShader = new PixelShader();
    public static readonly DependencyProperty Input1Property;
    public static readonly DependencyProperty ThresholdProperty;
    static LithEffect()
    {
      Input1Property = RegisterPixelShaderSamplerProperty("Input1", typeof (LithEffect), 0);
      // Threshold feeds constant register c0 and starts at 0.3. Later sets reach the shader
      // through the constant callback.
      ThresholdProperty = DependencyProperty.Register("Threshold", typeof (double), typeof (LithEffect), new UIPropertyMetadata(0.3, PixelShaderConstantCallback(0)));
      _pixelShader.UriSource = new System.Uri("pack://application:,,,"+"/FxDemo.Effects;component/"+"LithEffect.ps");
    }

    public LithEffect()
    {
      PixelShader = _pixelShader;
      UpdateShaderValue(Input1Property);
      UpdateShaderValue(ThresholdProperty);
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
    public double Threshold
    {
      get {
        return (double) GetValue(ThresholdProperty);
      }
      set {
        SetValue(ThresholdProperty, value);
      }
    }
  }
}
