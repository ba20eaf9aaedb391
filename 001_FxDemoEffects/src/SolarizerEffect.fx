sampler2D input1 : register(s0);
float solarizerThreshold : register(c0);

// Colours are premultiplied: a component is compared with threshold * alpha and inverted as alpha - c.
float4 main(float2 uv : TEXCOORD) : COLOR
{
  float4 color = tex2D(input1, uv);
  color.rgb = color.rgb > solarizerThreshold * color.a ? color.a - color.rgb : color.rgb;
  return color;
}
