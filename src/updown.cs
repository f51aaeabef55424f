/*
 * Each frame, moves the object's y up and down with a slow ping-pong plus Perlin noise, and plays
 * suono whenever y is at or below hh and it is not already playing.
 */
using UnityEngine;

public class updown : MonoBehaviour {
	
	public float val;
	public float hh;
	public AudioSource suono;
	
	void Update () {
		transform.position = new Vector3(transform.position.x, Mathf.PingPong(Time.time / 6f, val) + (0.5f - (Mathf.PerlinNoise(Time.time * 0.5f, Time.time * 0.5f) * 0.5f)) * 0.5f, transform.position.z);
		if (transform.position.y <= hh && suono && !suono.isPlaying) {
			suono.slPlay(0.9f, 1.15f);
		}
	}
}
