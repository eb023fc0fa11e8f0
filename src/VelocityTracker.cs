/*
 * Keeps the most recent 2D inputs in a fixed-size ring buffer and returns their plain average as a
 * velocity. Each entry also records Time.time, but the averaging does not use it.
 */
using UnityEngine;

public class VelocityTracker{		
	int trackLength;
	int startIndex;
	int currentSpan;	
	/// <summary>
	/// Each entry stores the input's x and y, with the time it was added in z.
	/// </summary>
	Vector3[] table;
	
	Vector2 velocity;	
	
	public VelocityTracker(int newSpanLength)
	{
		trackLength = newSpanLength;
		table = new Vector3[trackLength];		
		for(int k = 0; k < trackLength; k++)
		{
			table[k] = new Vector3(0,0,0);
		}
		velocity = new Vector2(0,0);
		Flush();
	}
	
	public void AddInput(Vector2 newInput)
	{
		float currentTime = Time.time;
		// Fills slots in order until the buffer is full, then overwrites the oldest slot at
		// startIndex and advances it with wrap-around.
		if(currentSpan < trackLength)
		{	
			table[currentSpan].x = newInput.x;
			table[currentSpan].y = newInput.y;
			table[currentSpan].z = currentTime;
			++currentSpan;
		}
		else{
			table[startIndex].x = newInput.x;
			table[startIndex].y = newInput.y;
			table[startIndex].z = currentTime;
			startIndex = (startIndex+1) % trackLength;
		}
	}
	
	/// <summary>
	/// Resets only the counters. Old entries remain but are not read again until they are
	/// overwritten.
	/// </summary>
	public void Flush()
	{
		startIndex = currentSpan = 0;
	}
	
	public Vector2 GetVelocity()
	{
		velocity.x = velocity.y = 0;
		if(currentSpan > 0)
		{			
			// Averages the first currentSpan entries. Once the buffer is full, that covers all of
			// them, whatever their order.
			for(int i = 0; i < currentSpan; i++)
			{			
				velocity.x += table[i].x;
                velocity.y += table[i].y;
			}
            velocity.x /= currentSpan;
            velocity.y /= currentSpan;
		}
		
		return velocity;
	}
}
