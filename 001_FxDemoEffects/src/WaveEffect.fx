sampler2D input1 : register(s0);
float waveWarperX1 : register(c0);
float waveWarperX2 : register(c1);
float waveWarperY1 : register(c2);
float waveWarperY2 : register(c3);

float4 main(float2 uv : TEXCOORD) : COLOR
{
  uv.x += sin(uv.y * waveWarperX1) * waveWarperX2;
  uv.y += sin(uv.x * waveWarperY1) * waveWarperY2;
  return tex2D(input1, uv);
}
