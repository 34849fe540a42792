/*
 * Places a layer at CameraLeftBottom × (1 − rate) on each axis, plus the shared shakeOffset and
 * its own DX/DY, keeping the z it had at Start. For example, xRate 0.25 with a camera x of 8 gives
 * a local x of 6 before offsets. It can also switch a SpriteView grid on and off.
 */
using UnityEngine;
using Talribex;
using Talribex.Geometry;

public class LayerScroller : MonoBehaviour {
	static public Point shakeOffset;
	public float xRate;
	public float yRate;

	public float DX = 0.0f;
	public float DY = 0.0f;

	public bool bGridView = false;
	private bool bPreGridView = false;
	private SpriteView spriteView = null;
	
	static public Point CameraLeftBottom;
	private float initZ;

	private Vector3 prePos = new Vector3( -1.0f, -2.0f, -3.0f );

	private void Start() {
		this.initZ = this.transform.localPosition.z;
		this.bPreGridView = false;
	}

	public void toggleGridView() {
		this.bGridView = !this.bGridView;
	}

	public void _update() {
		Vector3 pos = new Vector3( LayerScroller.CameraLeftBottom.x * ( 1.0f - this.xRate )
								 , LayerScroller.CameraLeftBottom.y * ( 1.0f - this.yRate )
								 , this.initZ );
		pos.x += LayerScroller.shakeOffset.x + this.DX;
		pos.y += LayerScroller.shakeOffset.y + this.DY;

		if( pos != this.prePos ) {
			this.transform.localPosition = pos;
		}

		// Turning the grid on builds a new SpriteView at the current position. Turning it off
		// calls showAll and drops it. While it stays on, the view is updated every frame.
		if( this.bGridView != this.bPreGridView ) {
			if( this.bGridView ) {
				this.spriteView = new SpriteView();
				this.spriteView.build( this.gameObject, new Point( pos.x, pos.y ), this.xRate, this.yRate );
			} else {
				this.spriteView.showAll();
				this.spriteView = null;
			}
			this.bPreGridView = this.bGridView;
		} else {
			if( this.bGridView && ( this.spriteView != null ) ) {
				this.spriteView.update();
			}
		}
	}

	private void Update() {
		this._update();
	}
}
