using UnityEngine;
 
public class RandomPattern
{
	int max = 6; //3 binary (0   1  2  3  4  5)  #full 7=  111
	              //             1  2  3  4  5  6                0
	
	private int lastTotal;
	
	private int I1 = -1;

    private int I2 = -1;

    private int lastNumber = -1;
 
    public RandomPattern()
    {
        Reset();
    }

    private void Reset()
    {
        lastNumber = -1;
        I1 = -1;
        I2 = -1;
    }
 	
 	//http://forum.unity3d.com/threads/random-number-generator-that-doesnt-produce-repeats.84914/
 	//http://stackoverflow.com/questions/3541514/generate-random-numbers-with-no-duplicates
	 public int GenerateRandom()
	 {
		 // After a reset the sequence goes random, random, complement, then alternates random and
		 // complement. A complement uses only lanes free in the previous two values.
		 int retValue = 0;
		 
		 if(I1 == -1 || I2 == -1)
		 {
			 retValue = GenerateNonRepeatingNumber(); 	//generates number 1-6
 
			 if ((I2 == 3 && retValue == 6) || (I2 == 6 && retValue == 3)) 
			 {// we should not generate pattern where we have |||...| ||| so i check for this here
				 retValue = GenerateNonRepeatingNumber();
			 }
				 
			 I1 = I2;
			 I2 = retValue;
		 }
		 else
		 {
			 // Example: 1 (001) | 2 (010) = 3, so 4 (100) comes next. A sum of 7 leaves no free
			 // lane.
			 int sum = I1 | I2; 	//returns bits where either has 1
			 if (sum == 7)
			 {
				 Reset();
                 // After Reset the first branch runs, so this recursion ends.
                 return GenerateRandom();
			 }
		  
			 retValue = (7 & ~sum); 	//bits missing in both i1 and i2

			 I1 = -1; //reset to fill in next pass
			 I2 = retValue;
			
			 lastNumber = retValue - 1;  //compatibility with GenerateNonRepeatingNumber() 1..6
		 }
		 return retValue;
	 }

    private int GenerateNonRepeatingNumber()
    {
        // The value is 0..5. A repeat is bumped to the next value, wrapping 5 to 0, so two
        // consecutive draws are never equal.
        int number = Random.Range(0, max);

        if (number == lastNumber)
        {
            lastNumber = (number + 1) % max;
        }
        else
        {
            lastNumber = number;
        }

        return lastNumber + 1;
    }
}
