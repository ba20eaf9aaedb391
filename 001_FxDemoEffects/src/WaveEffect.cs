/*
 * Exposes a single-input pixel shader as a WPF effect driven by four numeric settings. The static
 * constructor maps the brush to sampler s0 and the four doubles to constant registers c0 to c3,
 * then points the shared shader at its packed resource. Each instance attaches that shader and
 * sends all five values. After that, every setter routes changes through the constant callbacks.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace FxDemo.Effects
{
  public class WaveEffect : ShaderEffect
  {
    private static PixelShader _pixelShader = new PixelShader();
    public static readonly DependencyProperty Input1Property;
    public static readonly DependencyProperty WaveWarperX1Property;
    public static readonly DependencyProperty WaveWarperX2Property;
    public static readonly DependencyProperty WaveWarperY1Property;
    public static readonly DependencyProperty WaveWarperY2Property;
    static WaveEffect()
    {
      Input1Property = RegisterPixelShaderSamplerProperty("Input1", typeof (WaveEffect), 0);
      // X1 and X2 go to c0 and c1 with defaults 10.0 and 0.1. Y1 and Y2 go to c2 and c3 with
      // defaults 10.0 and 0.05.
      WaveWarperX1Property = DependencyProperty.Register("WaveWarperX1", typeof (double), typeof (WaveEffect), new UIPropertyMetadata(10.0, PixelShaderConstantCallback(0)));
      WaveWarperX2Property = DependencyProperty.Register("WaveWarperX2", typeof (double), typeof (WaveEffect), new UIPropertyMetadata(0.1, PixelShaderConstantCallback(1)));
      WaveWarperY1Property = DependencyProperty.Register("WaveWarperY1", typeof (double), typeof (WaveEffect), new UIPropertyMetadata(10.0, PixelShaderConstantCallback(2)));
      WaveWarperY2Property = DependencyProperty.Register("WaveWarperY2", typeof (double), typeof (WaveEffect), new UIPropertyMetadata(0.05, PixelShaderConstantCallback(3)));
      // This path must match where WaveEffect.ps is built as a resource inside the FxDemo.Effects
      // assembly.
      _pixelShader.UriSource = new System.Uri("pack://application:,,,"+"/FxDemo.Effects;component/"+"WaveEffect.ps");
    }

    public WaveEffect()
    {
      PixelShader = _pixelShader;
      UpdateShaderValue(Input1Property);
      UpdateShaderValue(WaveWarperX1Property);
      UpdateShaderValue(WaveWarperX2Property);
      UpdateShaderValue(WaveWarperY1Property);
      UpdateShaderValue(WaveWarperY2Property);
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
    /// <summary>
    /// Setting this property invokes the constant callback, which copies the new value into
    /// register c0 of the shader.
    /// </summary>
    public double WaveWarperX1
    {
      get {
        return (double) GetValue(WaveWarperX1Property);
      }
      set {
        SetValue(WaveWarperX1Property, value);
      }
    }
    public double WaveWarperX2
    {
      get {
        return (double) GetValue(WaveWarperX2Property);
      }
      set {
        SetValue(WaveWarperX2Property, value);
      }
    }
    public double WaveWarperY1
    {
      get {
        return (double) GetValue(WaveWarperY1Property);
      }
      set {
        SetValue(WaveWarperY1Property, value);
      }
    }
    public double WaveWarperY2
    {
      get {
        return (double) GetValue(WaveWarperY2Property);
      }
      set {
        SetValue(WaveWarperY2Property, value);
      }
    }
  }
}
