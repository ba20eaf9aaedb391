sampler2D input1 : register(s0);
sampler2D subtractorInput2 : register(s1);
float subtractorGain2 : register(c0);

float4 main(float2 uv : TEXCOORD) : COLOR
{
  float4 color = tex2D(input1, uv);
  color.rgb = saturate(color.rgb - tex2D(subtractorInput2, uv).rgb * subtractorGain2);
  return color;
}
