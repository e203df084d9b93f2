/*
 * On Start, picks a random sprite id from RangeStartIncl up to but excluding RangeEndExcl, and
 * mirrors the sprite's z scale half the time.
 */
using UnityEngine;

using TordeRel;

public class Tk2dSpriteRandomizer : MonoBehaviour {
    public int RangeStartIncl;
    public int RangeEndExcl;

    void Start (){
        tk2dSprite sprite = GetComponent<tk2dSprite>();
        sprite.spriteId = Random.Range(RangeStartIncl, RangeEndExcl);
        if(Random.Range(0,2) == 1){
            var scale = sprite.scale;
            scale.z = -scale.z;
            sprite.scale = scale;
        }
	}
}
