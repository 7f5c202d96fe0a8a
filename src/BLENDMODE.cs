// NONE draws a frame with its sprite's own material; scene objects, ALPHA or OPAQUE, draw with G.BlendMaterial.
public enum BLENDMODE
{
	NONE,
	ALPHA,
	OPAQUE
}
