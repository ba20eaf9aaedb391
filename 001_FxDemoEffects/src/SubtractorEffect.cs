/*
 * Wraps a two-input pixel shader as a WPF effect with two brush inputs and one gain value. The
 * static constructor ties Input1 to s0, SubtractorInput2 to s1 and the gain to c0, then sets the
 * shared shader's source. Instances attach that shader and push the initial values.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace FxDemo.Effects
{
  public class SubtractorEffect : ShaderEffect
  {
    private static PixelShader _pixelShader = new PixelShader();
    public static readonly DependencyProperty Input1Property;
    public static readonly DependencyProperty SubtractorInput2Property;
    public static readonly DependencyProperty SubtractorGain2Property;
    static SubtractorEffect()
    {
      Input1Property = RegisterPixelShaderSamplerProperty("Input1", typeof (SubtractorEffect), 0);
      SubtractorInput2Property = RegisterPixelShaderSamplerProperty("SubtractorInput2", typeof (SubtractorEffect), 1);
      // The default gain is 1.0, so c0 holds 1.0 until SubtractorGain2 is assigned.
      SubtractorGain2Property = DependencyProperty.Register("SubtractorGain2", typeof (double), typeof (SubtractorEffect), new UIPropertyMetadata(1.0, PixelShaderConstantCallback(0)));
      _pixelShader.UriSource = new System.Uri("pack://application:,,,"+"/FxDemo.Effects;component/"+"SubtractorEffect.ps");
    }

    public SubtractorEffect()
    {
      // The PixelShader is one static object shared by every SubtractorEffect. The static
      // constructor has already set its UriSource before any instance constructor can run.
      PixelShader = _pixelShader;
      UpdateShaderValue(Input1Property);
      UpdateShaderValue(SubtractorInput2Property);
      UpdateShaderValue(SubtractorGain2Property);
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
    public Brush SubtractorInput2
    {
      get {
        return (Brush) GetValue(SubtractorInput2Property);
      }
      set {
        SetValue(SubtractorInput2Property, value);
      }
    }
    public double SubtractorGain2
    {
      get {
        return (double) GetValue(SubtractorGain2Property);
      }
      set {
        SetValue(SubtractorGain2Property, value);
      }
    }
  }
}
