sampler2D input1 : register(s0);
float threshold : register(c0);

// Colours are premultiplied, so the luminance is compared with threshold * alpha.
float4 main(float2 uv : TEXCOORD) : COLOR
{
  float4 color = tex2D(input1, uv);
  float gray = dot(color.rgb, float3(0.3, 0.59, 0.11));
  color.rgb = gray >= threshold * color.a ? color.a : 0;
  return color;
}
