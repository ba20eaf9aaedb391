/*
 * Runs a shader-based color treatment as a WPF effect with one brush input and six numeric ratios,
 * each pushed into its own constant register. The static constructor binds the input to sampler s0
 * and the ratios to registers c0 through c5 in declaration order. It then aims the shared shader
 * at its compiled resource. Each new instance attaches that shader and pushes every value once,
 * because the constant callbacks fire only when a value changes.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace FxDemo.Effects
{
  public class SepiaEffect : ShaderEffect
  {
    private static PixelShader _pixelShader = new PixelShader();
    public static readonly DependencyProperty Input1Property;
    public static readonly DependencyProperty GrayScalerRedRatioProperty;
    public static readonly DependencyProperty GrayScalerGreenRatioProperty;
    public static readonly DependencyProperty GrayScalerBlueRatioProperty;
    public static readonly DependencyProperty ColorTonerRedRatioProperty;
    public static readonly DependencyProperty ColorTonerGreenRatioProperty;
    public static readonly DependencyProperty ColorTonerBlueRatioProperty;
    static SepiaEffect()
    {
      Input1Property = RegisterPixelShaderSamplerProperty("Input1", typeof (SepiaEffect), 0);
      // The defaults for c0 to c2 are 0.3, 0.59 and 0.11, the common luma weights, and they add up
      // to exactly 1.0.
      GrayScalerRedRatioProperty = DependencyProperty.Register("GrayScalerRedRatio", typeof (double), typeof (SepiaEffect), new UIPropertyMetadata(0.3, PixelShaderConstantCallback(0)));
      GrayScalerGreenRatioProperty = DependencyProperty.Register("GrayScalerGreenRatio", typeof (double), typeof (SepiaEffect), new UIPropertyMetadata(0.59, PixelShaderConstantCallback(1)));
      GrayScalerBlueRatioProperty = DependencyProperty.Register("GrayScalerBlueRatio", typeof (double), typeof (SepiaEffect), new UIPropertyMetadata(0.11, PixelShaderConstantCallback(2)));
      // The toner ratios go to c3, c4 and c5 with defaults 1.0, 0.888 and 0.692. Renumbering any
      // callback index requires the compiled shader to read the same register.
      ColorTonerRedRatioProperty = DependencyProperty.Register("ColorTonerRedRatio", typeof (double), typeof (SepiaEffect), new UIPropertyMetadata(1.0, PixelShaderConstantCallback(3)));
      ColorTonerGreenRatioProperty = DependencyProperty.Register("ColorTonerGreenRatio", typeof (double), typeof (SepiaEffect), new UIPropertyMetadata(0.888, PixelShaderConstantCallback(4)));
      ColorTonerBlueRatioProperty = DependencyProperty.Register("ColorTonerBlueRatio", typeof (double), typeof (SepiaEffect), new UIPropertyMetadata(0.692, PixelShaderConstantCallback(5)));
      // The pack URI resolves to SepiaEffect.ps built as a resource in the FxDemo.Effects
      // assembly. The static field initializer has already created the PixelShader before this
      // line runs.
      _pixelShader.UriSource = new System.Uri("pack://application:,,,"+"/FxDemo.Effects;component/"+"SepiaEffect.ps");
    }

    public SepiaEffect()
    {
      // Without the UpdateShaderValue calls below, a fresh instance would leave its registers
      // unset until a property was first assigned, because default values never trigger the change
      // callback.
      PixelShader = _pixelShader;
      UpdateShaderValue(Input1Property);
      UpdateShaderValue(GrayScalerRedRatioProperty);
      UpdateShaderValue(GrayScalerGreenRatioProperty);
      UpdateShaderValue(GrayScalerBlueRatioProperty);
      UpdateShaderValue(Input1Property);
      UpdateShaderValue(ColorTonerRedRatioProperty);
      UpdateShaderValue(ColorTonerGreenRatioProperty);
      UpdateShaderValue(ColorTonerBlueRatioProperty);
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
    public double GrayScalerRedRatio
    {
      get {
        return (double) GetValue(GrayScalerRedRatioProperty);
      }
      set {
        SetValue(GrayScalerRedRatioProperty, value);
      }
    }
    public double GrayScalerGreenRatio
    {
      get {
        return (double) GetValue(GrayScalerGreenRatioProperty);
      }
      set {
        SetValue(GrayScalerGreenRatioProperty, value);
      }
    }
    public double GrayScalerBlueRatio
    {
      get {
        return (double) GetValue(GrayScalerBlueRatioProperty);
      }
      set {
        SetValue(GrayScalerBlueRatioProperty, value);
      }
    }
    public double ColorTonerRedRatio
    {
      get {
        return (double) GetValue(ColorTonerRedRatioProperty);
      }
      set {
        SetValue(ColorTonerRedRatioProperty, value);
      }
    }
    public double ColorTonerGreenRatio
    {
      get {
        return (double) GetValue(ColorTonerGreenRatioProperty);
      }
      set {
        SetValue(ColorTonerGreenRatioProperty, value);
      }
    }
    public double ColorTonerBlueRatio
    {
      get {
        return (double) GetValue(ColorTonerBlueRatioProperty);
      }
      set {
        SetValue(ColorTonerBlueRatioProperty, value);
      }
    }
  }
}
