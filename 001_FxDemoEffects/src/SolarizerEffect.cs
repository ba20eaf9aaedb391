/*
 * Presents a single-input pixel shader as a WPF effect with one threshold setting. The sampler and
 * the constant are registered once in the static constructor. Each instance attaches the shared
 * shader and pushes initial values, so the shader has them before any property is set.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace FxDemo.Effects
{
  public class SolarizerEffect : ShaderEffect
  {
    private static PixelShader _pixelShader = new PixelShader();
    public static readonly DependencyProperty Input1Property;
    public static readonly DependencyProperty SolarizerThresholdProperty;
    static SolarizerEffect()
    {
      Input1Property = RegisterPixelShaderSamplerProperty("Input1", typeof (SolarizerEffect), 0);
      // The threshold lives in constant register c0 and starts at 0.7.
      SolarizerThresholdProperty = DependencyProperty.Register("SolarizerThreshold", typeof (double), typeof (SolarizerEffect), new UIPropertyMetadata(0.7, PixelShaderConstantCallback(0)));
      _pixelShader.UriSource = new System.Uri("pack://application:,,,"+"/FxDemo.Effects;component/"+"SolarizerEffect.ps");
    }

    public SolarizerEffect()
    {
      PixelShader = _pixelShader;
      UpdateShaderValue(Input1Property);
      UpdateShaderValue(SolarizerThresholdProperty);
    }

    /// <summary>
    /// Browsable(false) hides Input1 from designer property grids, but it stays settable from code
    /// and markup.
    /// </summary>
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
    public double SolarizerThreshold
    {
      get {
        return (double) GetValue(SolarizerThresholdProperty);
      }
      set {
        SetValue(SolarizerThresholdProperty, value);
      }
    }
  }
}
