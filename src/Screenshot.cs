/*
 * Captures the screen into a Texture2D and saves PNG images to a temporary file or the device
 * gallery. GetScreenshotTexture starts a coroutine on AppController.Controller that waits for the
 * end of the frame. It then reads pixels from the screen, or from a temporary render texture into
 * which every active camera not excluded is rendered again, and hands the texture to the callback.
 * Gallery saving calls into the Android activity.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;

public class Screenshot : MonoBehaviour
{
	public static void GetScreenshotTexture ( Action<Texture2D> callback, Camera[] excludeCameras = null ) {
		AppController controller = AppController.Controller;
		controller.StartCoroutine( GetScreenshotTextureInternal( callback, excludeCameras ) );
	}
	
	/// <summary>
	/// Waiting for the end of the frame means the frame is fully drawn before pixels are read. GUI
	/// stays disabled until the texture is applied.
	/// </summary>
	private static IEnumerator GetScreenshotTextureInternal ( Action<Texture2D> callback, Camera[] excludeCameras = null ) {
		yield return new WaitForEndOfFrame();
		GUI.enabled = false;
		
		Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32 , false);
		if ( excludeCameras != null && excludeCameras.Length > 0 ) {
			RenderTexture activeTex = RenderTexture.active;
			RenderTexture renTex = RenderTexture.GetTemporary( Screen.width, Screen.height, 0, RenderTextureFormat.ARGB32 );
			RenderTexture.active = renTex;
			
			Camera[] cameras = Camera.allCameras;
			// Rendering in ascending depth, the order Unity draws cameras, lets higher-depth
			// cameras overlay lower ones as they do on screen.
			Array.Sort( cameras, ( Camera x, Camera y ) => { return x.depth.CompareTo ( y.depth ); } );
			foreach ( Camera cam in cameras ) {
				
				if ( !cam.gameObject.active ) continue;
				
				bool exclude = false;
				if ( excludeCameras != null ) {
					foreach ( Camera excludeCam in excludeCameras ) {
						if ( excludeCam == cam ) {
							exclude = true;
							break;
						}
					}
				}
				
				if ( !exclude ) {
					cam.targetTexture = renTex;
					cam.Render();
					cam.targetTexture = null;
				}
			}
			
			// ReadPixels reads from RenderTexture.active, which here is renTex, holding only the
			// cameras that were not excluded.
			tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
			
			RenderTexture.ReleaseTemporary( renTex );
			// Restores the previous render target so later rendering is unaffected.
			RenderTexture.active = activeTex;
			
		} else {
			tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		}
		
		yield return null;
		yield return null;
		
		// Apply uploads the pixels read into the texture to the GPU.
		tex.Apply();
		
		GUI.enabled = true;
		
		if ( callback != null ) {
			callback ( tex );
		}
	}
	
	public static void SaveTextureToGallery ( Texture2D tex ) {
		byte[] btex = tex.EncodeToPNG();
		SaveImageBytesToGallery( btex, btex.Length );
	}
	
	public static string SaveTextureToStorage ( Texture2D tex ) {
		byte[] btex = tex.EncodeToPNG();
		string tempPath = Application.temporaryCachePath;
		// The timestamp runs down to ten-thousandths of a second, so saves within the same second
		// still get distinct file names.
		string path = tempPath + "/Screenshot_" + DateTime.Now.ToString ( "yyyyMMddHHmmssffff" ) + ".png";
		File.WriteAllBytes( path, btex );
		Debug.Log ( "Saved texture to path: " + path );
		return path;
	}
	
	public static void SaveImageAtPathToGallery ( string texturePath ) {
		byte[] bytes = File.ReadAllBytes( texturePath );
		SaveImageBytesToGallery( bytes, bytes.Length );
	}
	
	public static void SaveImageBytesToGallery ( byte[] bytes, int len ) {
		_AddImageBytesToGallery ( bytes, len );
	}
	
	private static void _AddImageBytesToGallery ( byte[] bytes, int len ) {
		Debug.Log ( "Save To Gallery Android called" );
		AndroidJavaClass obj = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" );
		AndroidJavaObject activity = obj.GetStatic<AndroidJavaObject>("currentActivity");
		// Passes the PNG bytes to a Java method named addImageBytesToGallery on the current Unity
		// activity; AndroidJavaClass works only when running on Android.
		activity.Call( "addImageBytesToGallery", new object[]{ bytes } );
	}
}
