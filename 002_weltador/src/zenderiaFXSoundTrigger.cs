/*
 * Plays sounds as an effect's playback ratio moves past trigger points, using a contiguous slice
 * of the effect's sound-info array. Update fires each entry whose ratio is above the last ratio
 * seen and at or below the current one. OnLooped moves that remembered ratio back when playback
 * wraps.
 */
using UnityEngine;

namespace weltador {
public class zenderiaFXSoundTrigger : zenderiaFXTrigger
{
	uint m_info_top;
	uint m_info_num;
	
	float m_last_raito;
	
	
	public
	zenderiaFXSoundTrigger(zenderiaMemReader r)
	{
		// The first value is the start index into the effect's sound-info array and the second is
		// the count, so entries from top up to top+num-1 are watched.
		m_info_top = r.popUInt();
		m_info_num = r.popUInt();
	}
	
	
	public override
	void
	Init(zenderiaFXPlug plug)
	{
		m_last_raito = -1.0f;
	}
	
	
	public override
	void
	Update(
		zenderiaFXPlug	plug,
		float		ratio
	)
	{
		// The same ratio twice in a row fires nothing, so a paused effect does not retrigger.
		if(m_last_raito == ratio)
			return;
		
		if(ratio < 0.0f)
			return;
		
		// Playback moved backwards, so the ratio is reset below zero and every entry up to the new
		// ratio fires again.
		if(m_last_raito > ratio){
			m_last_raito = -1.0f;
		}
		
		zenderiaFXSoundInfo[] infos = plug.GetFx().GetSoundInfos();
		if(infos == null)
			return;
		
		uint ee = m_info_top+m_info_num;
		for(uint ii = m_info_top; ii < ee; ++ii){
			var info = infos[ii];
			if(
				(m_last_raito < info.ratio) &&
				(info.ratio <= ratio)
			)
			{
				Play(info, plug);
			}
		}
		m_last_raito = ratio;
	}
	
	
	public override
	void
	OnLooped(float loop_start_rate)
	{
		// Sitting one representable float below the loop start lets an entry placed exactly at the
		// loop start fire again.
		m_last_raito = NextBelow(loop_start_rate);
	}
	
	
	static
	float
	NextBelow(float v)
	{
		if(v <= 0.0f)
			return v - float.Epsilon;
		int bits = System.BitConverter.ToInt32(System.BitConverter.GetBytes(v), 0);
		return System.BitConverter.ToSingle(System.BitConverter.GetBytes(bits - 1), 0);
	}
	
	
	void
	Play(
		zenderiaFXSoundInfo	info,
		zenderiaFXPlug		plug
	)
	{
		// A registered delegate replaces the built-in playback entirely; otherwise the audio
		// source is created on first use.
		if(zenderiaFXManager.PlaySoundDelegate != null){
			zenderiaFXManager.PlaySoundDelegate(plug.GetFx(), info);
			return;
		}
		
		var src = info.audio_source;
		if(src == null){
			var clip = zenderiaFXManager.GetAudioClip(info.clip_name);
			if(clip == null)
				return;
			
			src = info.CreateAudioSource(plug.GetFx(), clip);
			
			if(zenderiaFXManager.InitSoundDelegate != null){
				zenderiaFXManager.InitSoundDelegate(plug.GetFx(), info);
			}
		}
		if(src != null){
			src.Play();
		}
	}
}
} // namespace weltador
