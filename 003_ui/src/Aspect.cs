/*
 * Once on wake, fits the camera viewport to a 1136 by 640 shape centred between bars, then removes
 * this component.
 */
using UnityEngine;


public class Aspect : INSMonoBehaviour
{
	void Awake()
	{
		var		camera = this.gameObject.GetComponent<Camera>();
		var		logic_aspect = 640.0f / 1136.0f;
		var		physic_aspect = ( float )Screen.height / ( float )Screen.width;

		// A lower height-to-width ratio than 640/1136 means a wider screen, so the width shrinks.
		if( logic_aspect > physic_aspect ){

			var	normal_screen_width = physic_aspect / logic_aspect;

			camera.rect = new Rect( ( 1.0f - normal_screen_width ) * 0.5f, 0.0f, normal_screen_width, 1.0f );
		}else{

			var	normal_screen_height = logic_aspect / physic_aspect;

			camera.rect = new Rect( 0.0f, ( 1.0f - normal_screen_height ) * 0.5f, 1.0f, normal_screen_height );
		}

		Destroy( this );
	}
}
