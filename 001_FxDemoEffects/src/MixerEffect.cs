/*
 * Exposes a two-input pixel shader as a WPF effect. Its two brush inputs and two gains each map to
 * a fixed shader register. Registration happens once in the static constructor. The instance
 * constructor attaches the single shared shader and sends the initial values, and the property
 * setters route later changes to the shader.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace FxDemo.Effects
{
  public class MixerEffect : ShaderEffect
  {
    private static PixelShader _pixelShader = new PixelShader();
    public static readonly DependencyProperty Input1Property;
    public static readonly DependencyProperty MixerInput2Property;
    public static readonly DependencyProperty MixerGain1Property;
    public static readonly DependencyProperty MixerGain2Property;
    static MixerEffect()
    {
      Input1Property = RegisterPixelShaderSamplerProperty("Input1", typeof (MixerEffect), 0);
      // The second sampler sits in register s1, and this index must match the register that the
      // compiled MixerEffect.ps samples for its second texture.
      MixerInput2Property = RegisterPixelShaderSamplerProperty("MixerInput2", typeof (MixerEffect), 1);
      // The gains go to c0 and c1, each starting at 0.5, so an untouched effect sends equal values
      // of 0.5 to both registers.
      MixerGain1Property = DependencyProperty.Register("MixerGain1", typeof (double), typeof (MixerEffect), new UIPropertyMetadata(0.5, PixelShaderConstantCallback(0)));
      MixerGain2Property = DependencyProperty.Register("MixerGain2", typeof (double), typeof (MixerEffect), new UIPropertyMetadata(0.5, PixelShaderConstantCallback(1)));
      _pixelShader.UriSource = new System.Uri("pack://application:,,,"+"/FxDemo.Effects;component/"+"MixerEffect.ps");
    }

    public MixerEffect()
    {
      // Every MixerEffect instance shares one PixelShader object, so changing its UriSource would
      // affect all of them.
      PixelShader = _pixelShader;
      UpdateShaderValue(Input1Property);
      UpdateShaderValue(MixerInput2Property);
      UpdateShaderValue(MixerGain1Property);
      UpdateShaderValue(MixerGain2Property);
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
    public Brush MixerInput2
    {
      get {
        return (Brush) GetValue(MixerInput2Property);
      }
      set {
        SetValue(MixerInput2Property, value);
      }
    }
    public double MixerGain1
    {
      get {
        return (double) GetValue(MixerGain1Property);
      }
      set {
        SetValue(MixerGain1Property, value);
      }
    }
    public double MixerGain2
    {
      get {
        return (double) GetValue(MixerGain2Property);
      }
      set {
        SetValue(MixerGain2Property, value);
      }
    }
  }
}
