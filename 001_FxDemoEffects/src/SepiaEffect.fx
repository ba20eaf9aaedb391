sampler2D input1 : register(s0);
float grayScalerRedRatio : register(c0);
float grayScalerGreenRatio : register(c1);
float grayScalerBlueRatio : register(c2);
float colorTonerRedRatio : register(c3);
float colorTonerGreenRatio : register(c4);
float colorTonerBlueRatio : register(c5);

float4 main(float2 uv : TEXCOORD) : COLOR
{
  float4 color = tex2D(input1, uv);
  float gray = dot(color.rgb, float3(grayScalerRedRatio, grayScalerGreenRatio, grayScalerBlueRatio));
  color.rgb = gray * float3(colorTonerRedRatio, colorTonerGreenRatio, colorTonerBlueRatio);
  return color;
}
