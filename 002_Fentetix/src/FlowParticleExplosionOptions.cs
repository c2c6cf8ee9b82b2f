/// <summary>
/// Bounds for the random radius FlowParticleManager picks per curved explosion particle.
/// </summary>
public class FlowParticleExplosionOptions
{
	public float minRadius = 75.0f;
	public float maxRadius = 150.0f;
}
