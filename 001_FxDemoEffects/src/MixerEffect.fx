sampler2D input1 : register(s0);
sampler2D mixerInput2 : register(s1);
float mixerGain1 : register(c0);
float mixerGain2 : register(c1);

float4 main(float2 uv : TEXCOORD) : COLOR
{
  return tex2D(input1, uv) * mixerGain1 + tex2D(mixerInput2, uv) * mixerGain2;
}
