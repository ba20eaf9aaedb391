sampler2D input1 : register(s0);

// Colours are premultiplied, so the inverse of a component is alpha - c.
float4 main(float2 uv : TEXCOORD) : COLOR
{
  float4 color = tex2D(input1, uv);
  color.rgb = color.a - color.rgb;
  return color;
}
