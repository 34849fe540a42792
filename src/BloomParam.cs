/*
 * Controls the main camera's Bloom and AmplifyColorEffect through static references that the first
 * constructor fetches from Camera.main and all instances share. apply pushes the stored parameters
 * and the game config's bloom and color choices. flash, darken and keepDarken only set timers, and
 * work, called with elapsed time, turns those timers into intensity changes. write and read
 * serialize the parameters behind a version byte.
 */
using UnityEngine;
using Talribex;
using Talribex.IO;
using Talribex.Geometry;
using UnityStandardAssets.ImageEffects;

using Talribex.Light;
using Talribex.SideScroller;
public class BloomParam {
	/// <summary>
	/// Static and filled only while null, so the first BloomParam must be built while Camera.main
	/// carries both components.
	/// </summary>
	static private Bloom				bloom;
	static private AmplifyColorEffect	ampCom;
	const float MAX_FLASH_BLOOM_TIME = 0.07f;
	private float		flashBloomTime;
	private float		darkenTime;
	private float		endDarkenTime;
	private float		lutBlendAmount;

	public float flashBloomIntense = 3.5f;

	private float baseBloomIntense = 1.31f;	// 原始亮度參數(非閃時與暗化參數)
	private float baseThreshold = 0.12f;
	private int blurIteration = 2;			// 模糊次數(版本二)
	private float sampleDistance = 2.5f;	// 模糊距離(版本二)
	private string lutTextureName = "";

	public BloomParam() {
		if( bloom == null ) {
			bloom = Camera.main.gameObject.GetComponent <Bloom>( );
		}
		if( ampCom == null ) {
			ampCom = Camera.main.gameObject.GetComponent <AmplifyColorEffect>( );
		}
	}

	public void record() {
	}

	public void apply() {
		// apply starts intensity at 0.6, not baseBloomIntense. work sets baseBloomIntense only
		// when a flash or darken timer runs out.
		bloom.bloomIntensity = 0.6f;
		bloom.bloomThreshold = baseThreshold;
		bloom.bloomBlurIterations = blurIteration;	// 版本二的模糊次數
		bloom.sepBlurSpread = sampleDistance;		// 版本二的模糊距離
		ampCom.BlendAmount = lutBlendAmount;
		ampCom.LutTexture = Resources.Load<Texture>( lutTextureName );

		// Set before the branches so the NULL mode still leaves quality at Cheap.
		bloom.quality = Bloom.BloomQuality.Cheap;

		if( Game.theOne.gameConfig.bloom == GameConfig.BLOOM.NULL ) {
			bloom.tweakMode = Bloom.TweakMode.Basic;
			bloom.enabled = false;
		} else if( Game.theOne.gameConfig.bloom == GameConfig.BLOOM.CHEAP ) {
			bloom.tweakMode = Bloom.TweakMode.Basic;
			bloom.quality = Bloom.BloomQuality.Cheap;
			bloom.enabled = true;

		} else if( Game.theOne.gameConfig.bloom == GameConfig.BLOOM.COMPLEX ) {
			bloom.tweakMode = Bloom.TweakMode.Complex;
			bloom.quality = Bloom.BloomQuality.High;
			bloom.enabled = true;
		}

		if( Game.theOne.gameConfig.bColorAmply ) {
			ampCom.enabled = true;
		} else {
			// Quality is changed only on the disabling path.
			ampCom.QualityLevel = AmplifyColor.Quality.Mobile;
			ampCom.enabled = false;
		}
	}

	/// <summary>
	/// Raises intensity to flashBloomIntense for 0.07 seconds and cancels any darken in progress.
	/// It also places a light mask with the same lifetime at pos.
	/// </summary>
	public void flash( Point pos ) {
		flashBloomTime = MAX_FLASH_BLOOM_TIME;
		bloom.bloomIntensity = flashBloomIntense;
		darkenTime = 0.0f;
		endDarkenTime = 0.0f;

		LightMask ms = LightMaskMan.theOne.queryLightMask( "Light/ObjLight_BladeFlash" );
		ms.lifeTime = MAX_FLASH_BLOOM_TIME;
		ms.setPos( pos );
	}

	public void darken() {
		darkenTime = 0.5f;
		endDarkenTime = 0.0f;
	}

	public void keepDarken() {
		darkenTime = 0.1f;
		endDarkenTime = 0.0f;
	}

	/// <summary>
	/// Example with a base of 1.31: darken sets 0.5 s, and each frame lowers intensity by 5×dt,
	/// reaching 0 after about 0.26 s. When the timer runs out, endDarkenTime of 0.4 raises
	/// intensity by 5×dt, capped at the base and snapped to it at the end. Calling keepDarken each
	/// frame re-arms 0.1 s and holds the dip.
	/// </summary>
	public void work( float timePass ) {
		if( flashBloomTime > 0.0f ) {
			flashBloomTime -= timePass;
			if( flashBloomTime <= 0.0f ) {
				bloom.bloomIntensity = baseBloomIntense;
			}
		}

		if( darkenTime > 0.0f ) {
			darkenTime -= timePass;
			if( darkenTime <= 0.0f ) {
				// The frame that ends the darken skips the decrement and only starts the recovery
				// timer.
				endDarkenTime = 0.4f;
			} else {
				bloom.bloomIntensity -= timePass * 5.0f;
				if( bloom.bloomIntensity < 0.0f ) {
					bloom.bloomIntensity = 0.0f;
				}
			}
		}
		if( endDarkenTime > 0.0f ) {
			endDarkenTime -= timePass;
			if( endDarkenTime <= 0.0f ) {
				bloom.bloomIntensity = baseBloomIntense;
			} else {
				bloom.bloomIntensity += timePass * 5.0f;
				if( bloom.bloomIntensity > baseBloomIntense ) {
					bloom.bloomIntensity = baseBloomIntense;
				}
			}
		}
	}

	/// <summary>
	/// Field order must match read; a new field means bumping ver and appending it at the end.
	/// </summary>
	public void write( BinWriter io ) {
		byte ver = 3;
		io.write( ver );
		io.write( flashBloomIntense );
		io.write( baseBloomIntense );
		io.write( baseThreshold );
		io.write( lutTextureName );
		io.write( blurIteration );
		io.write( sampleDistance );
		io.write( lutBlendAmount );
	}


	/// <summary>
	/// Fields added in later versions are read only when ver is high enough. An older stream leaves
	/// them at their current values, for example blurIteration 2 and sampleDistance 2.5 on a fresh
	/// instance.
	/// </summary>
	public void read( BinReader io ) {
		byte ver = io.readByte( );
		io.read( out flashBloomIntense );
		io.read( out baseBloomIntense );
		io.read( out baseThreshold );

		// ver = 1增加的變數
		if( ver >= 1 ) {
			lutTextureName = io.readString();
		}
		// ver = 2增加的變數
		if( ver >= 2 ) {
			io.read( out blurIteration );
			io.read( out sampleDistance );
		}
		// ver = 3增加的變數
		if (ver >= 3) {
			io.read (out lutBlendAmount);
		}
	}
}
