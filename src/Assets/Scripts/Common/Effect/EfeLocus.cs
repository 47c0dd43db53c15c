/*
 * Recolours every live particle of the attached ParticleSystem to the shared static MasterColor.
 * The recolour runs only when MasterColor's RGB differs from the last colour applied, so a change
 * in alpha alone does not trigger it.
 */
using UnityEngine;

public class EfeLocus : EffectLifeCheck
{
	static public UnityEngine.Color32 MasterColor { get; set; }
	public EfeLocus()
	    : base()
	{}
	private UnityEngine.Color32 m_NowColor; // キャッシュ用

	override protected void SelfUpdate(){
		// The cached colour lets frames with no colour change skip the costly particle read and
		// write.
		if( m_NowColor.r != MasterColor.r
		 || m_NowColor.g != MasterColor.g
		 || m_NowColor.b != MasterColor.b )
        {
            m_NowColor = MasterColor;

			ParticleSystem sys = GetComponent<ParticleSystem>();
			ParticleSystem.Particle[] plist = new ParticleSystem.Particle[ sys.particleCount ];
			sys.GetParticles( plist );	// Can allocate a lot of Garbage.
			for( int i=0 ; i<plist.Length ; i++ )
			{
				plist[ i ].color = MasterColor;
			}
			// Writes back every particle, so the alpha of MasterColor is applied as well.
			sys.SetParticles( plist, plist.Length );
        }
	}
}
