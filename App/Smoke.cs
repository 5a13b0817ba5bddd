/*
 * Scrolls this object left at a constant speed and leapfrogs two sprites so the strip looks
 * endless. Each time the object passes another multiple of the scaled image offset, the image
 * further behind is moved ahead, alternating between img1 and img2.
 */
using UnityEngine;

public class Smoke : MonoBehaviour 
{
	//-------------------------------------------------------------------
	const float speed = 5;
	const float imageOffset = 299.85358f;
	
	public tk2dSprite img1;
	public tk2dSprite img2;
	
	int currentImageNumber = 1;
	
	Transform objTransform;
	float objScale;
	float objScale_mul_imageOffset_mul_minusOne;
	bool firstImageToSwap = true;
	
	void Start()
	{
		objTransform = transform;
		objScale = objTransform.localScale.x;
		objScale_mul_imageOffset_mul_minusOne = - imageOffset * objScale;
	}
	
	void Update () 
	{
		Vector3 position = objTransform.localPosition;
		position.x -= Time.deltaTime * speed;
		objTransform.localPosition = position;
		
		// With scale 1, the first swap happens once x drops below -299.85358, which moves img1 to
		// 2 × imageOffset.
		if(position.x < currentImageNumber * objScale_mul_imageOffset_mul_minusOne)
		{
			currentImageNumber ++;

			if(firstImageToSwap)
			{
				img1.gameObject.transform.localPosition = new Vector3(currentImageNumber * imageOffset, 0, 0);
			}
			else
			{
				img2.gameObject.transform.localPosition = new Vector3(currentImageNumber * imageOffset, 0, 0);
			}
			
			firstImageToSwap = !firstImageToSwap;
			
		}
	}
}
