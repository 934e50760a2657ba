using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static registry of diggin types keyed by ID, filled once from a CSV file.
/// </summary>
public class DigginData  : MonoBehaviour
{
	public static bool m_bDigginDataLoaded = false;

	public static Dictionary<string,Diggin> m_DigginData = new Dictionary<string, Diggin>();

	//***************************************
	//This is the current DatabaseVariable
	public static DigginDatabase dataBase;
	//***************************************


	//-------------------------------------------------------------------------



	// Process sequence
	//-------------------------------------------------------------------------
	// Awake();
	//		LoadData();
	//			for loop
	//				create diggin
	//				add diggin
	//			end of for loop
	//		end of LoadData()
	//-------------------------------------------------------------------------
	void Awake()
	{
		// ***** DATAFILE DIGGING PICTURES MUST BE IN THE CORRECT EDITOR FOLDER
		
		
		LoadData("diggins");//need data file
		
	}
	
	public static bool IsLoaded()
	{
		return m_bDigginDataLoaded;	
	}
	
	
	
	//=========================================================================
	//		LoadDataFile()
	//-------------------------------------------------------------------------
	// params : dataFile - name of csv diggindata to use
	//
	// result : clears our mashup of diggin data so it may load anew
	//=========================================================================
	public static void LoadDataFile( string dataFile )
	{
		// Clearing the loaded flag is required, since LoadData does nothing once data is loaded.
		ResetDigginData();
		m_bDigginDataLoaded = false;
		
		LoadData(dataFile);
	}
	
	//=========================================================================
	//		LoadData()
	//-------------------------------------------------------------------------
	//
	// note : loads data from the csv file dataFile which is the data used to
	//        create the diggins making up a level
	//=========================================================================
	static void LoadData(  string dataFile )
	{
		
		if(!m_bDigginDataLoaded)
		{
			m_DigginData.Clear();
			
			// ***** READinG FROM CSV FILE HERE - DIGGING DATA
			
			var loadPickData = CSVReader.Read(dataFile);
			
			// On a failed read the loaded flag stays false, so every getter reports not loaded.
			if (loadPickData == null) {
				Debug.Log("Error loading [" + dataFile + "].csv");
				return;
			}
			
			
			for (int i = 0; i < loadPickData.Count; i++)
			{
				Diggin diggin  = new Diggin();
				
				if (diggin != null)
				{
					diggin.m_ID = (string)loadPickData[i]["ID"];
					
					// Rows whose ID has no matching resource are skipped entirely.
					Object o = Resources.Load(diggin.m_ID);
					if(o == null)
					{
						Debug.LogError("Error: Resource for " + diggin.m_ID + " not found!");
						continue;
					}
					
					diggin.m_DisplayName = (string)loadPickData[i]["name"];		
					diggin.m_Value = (int)loadPickData[i]["value"];
					
					if((int)loadPickData[i]["bDestructable"] > 0 )
					{
						diggin.m_bDiggable = true;
					}
					else
					{
						diggin.m_bDiggable = false;
					}
					
					diggin.m_MinDepth = (int)loadPickData[i]["min_depth"];
					diggin.m_MaxDepth = (int)loadPickData[i]["max_depth"];
					
					diggin.m_LevelName = (string)loadPickData[i]["levelName"];

					diggin.m_SoundID = (string)loadPickData[i]["sound"];
					// A missing sound is only logged; the row is still added.
					if (!SoundSource2D.CheckSoundID(diggin.m_SoundID))
					{
						Debug.LogError("** " + diggin.m_SoundID + " not found!");
					}
					
					diggin.m_Info = (string)loadPickData[i]["description"];
					
					diggin.m_Mean = (int)loadPickData[i]["Mean"];
					diggin.m_Stdv = (int)loadPickData[i]["SD"];
					diggin.m_Min = (int)loadPickData[i]["Min"];
					diggin.m_Max = (int)loadPickData[i]["Max"];
					
					
					// A repeated ID throws here and aborts the rest of the load with the flag
					// still false.
					m_DigginData.Add(diggin.m_ID,diggin);
					

				}
				else
				{
					Debug.LogError("Error");
				}
				
			}
			
			m_bDigginDataLoaded = true;
			
			if(m_bDigginDataLoaded)
			{
				Debug.Log("Diggins Data Loaded! [" + dataFile + "]");
			}
		}
		
	}
	
	public static void ResetDigginData()
	{
		m_DigginData.Clear();
		m_bDigginDataLoaded = false;
	}
	
	
	
	
	
	//=========================================================================
	//		GetDigginByName()
	//-------------------------------------------------------------------------
	//		GetDigginByIndex()
	//-------------------------------------------------------------------------
	//		GetRandomDiggin()
	//-------------------------------------------------------------------------
	//		GetRandomDigginAtDepth()
	//-------------------------------------------------------------------------
	//
	// params : name - name of diggin 
	//			index - index in the dictionary
	//			depth - if > 0 then select from a list of diggins with depth % 100 == 0
	//
	// result : returns a diggin
	//
	//=========================================================================
	public static Diggin GetDigginByName(string name)
	{
		if(!m_bDigginDataLoaded)
		{
			Debug.LogError("Diggin Data Not Loaded Yet!");
			return null;
		}
		
		return m_DigginData[name];
	}
	
	public static Diggin GetDigginByIndex( int index )
	{
		if(!m_bDigginDataLoaded)
		{
			Debug.LogError("Diggin Data Not Loaded Yet!");
			return null;
		}
		
		// Index order follows the dictionary's key enumeration, and each call copies all keys.
		string[] names = new string[m_DigginData.Count];
		m_DigginData.Keys.CopyTo(names, 0);
		
		return m_DigginData[ names[ index ] ];
	}
	
	public static Diggin GetRandomDiggin()
	{
		if(!m_bDigginDataLoaded)
		{
			Debug.LogError("Diggin Data Not Loaded Yet!");
			return null;
		}
		
		
		var names =  new string[m_DigginData.Count];
		m_DigginData.Keys.CopyTo(names,0);
		
		var index = UnityEngine.Random.Range(0,m_DigginData.Count);
		
		var name = names[index];
		
		var diggin =  m_DigginData[name];
		
		return diggin;
	}
	
	public static Diggin GetRandomDigginAtDepth( int index,string level )
	{
		if(!m_bDigginDataLoaded)
		{
			Debug.LogError("Diggin Data Not Loaded Yet!");
			return null;
		}
		
		// Every 32 index units make one depth step, e.g. index 70 gives depth 2.
		var depth = index / 32;
		
		var selection  = new List<string>();
		
		// Each iteration copies all keys, so this scan costs quadratic time in the number of
		// diggins.
		for(var i = 0; i < GetDigginCount() ; ++i)
		{
			var diggin = GetDigginByIndex(i);
			
			if (depth >= diggin.m_MinDepth && depth <= diggin.m_MaxDepth)
			{
				if( diggin.m_LevelName == "All" || diggin.m_LevelName == level)
				{
					selection.Add(diggin.m_ID);
				}
			}

		}
		
		// Returns null when no diggin covers this depth and level; callers must handle it.
		if(selection.Count == 0)
		{
			Debug.LogError("** Diggin was not able to be placed at depth [" + depth +"]");
			return null;
		}
		
		var randindex = UnityEngine.Random.Range(0,selection.Count);
		return GetDigginByName(selection[randindex]);
	}
	
	/// <summary>
	/// Scatters diggins on a grid sized by the playfield, then punches up to holeCount dirt cells
	/// into empty spots.
	/// </summary>
	public static void GenDiggins(string level , int holeCount)
	{

		PlayfieldController p = GameObject.FindGameObjectWithTag("PlayField").GetComponent<PlayfieldController>();
				
		//Define a 2D array
		string[,] gems = new string [(int)p.m_size.x, (int)p.m_size.y];
		
		//Define the hole memory
		SortedDictionary<int, int> holes = new SortedDictionary<int, int>();

		// Loop up to the number of diggins to make
		for( int i = 0; i < GetDigginCount(); i++ )
		{
			var diggin = GetDigginByIndex(i);

			// Only entries for this level or "All" are placed.
			if( !diggin.m_LevelName.Equals(level) && !diggin.m_LevelName.Equals("All") )continue;

			if( diggin.m_Max > 0 )
			{

				// The integer Range excludes its upper bound, so the count is Min to Max minus
				// one.
				var digginCount = UnityEngine.Random.Range( (int)diggin.m_Min, (int)diggin.m_Max );

				for( var count = 0; count < digginCount; ++count )					
				{
					int xPos = -1;
					int yPos = -1;
					
					// Up to one attempt per grid row; x changes each try, only y must land in
					// range.
					for (int randomSearch = 0; randomSearch < p.m_size.y; ++randomSearch)
					{
						//Choose a random spot to try
						xPos = (int)UnityEngine.Random.Range(1.0f, p.m_size.x);
						
						{
							//Choose a value from the normal distribution for the rock for the wave
							var candidate_y = Mathf.RoundToInt( (float)NormalRand(diggin.m_Mean, diggin.m_Stdv) );
							
							//if the candidate is valid then
							//Keep it
							if( candidate_y >= 1 && candidate_y < p.m_size.y ) 
							{
								yPos = candidate_y;
								break;
							}
						}
					}
					
					//-1,-1 is failed to place rock
					if(yPos < 0)
					{
						//move onto next rock;
						continue;
					}
					
					{
						//Place it!
						gems[xPos,yPos] = diggin.m_ID;
					}		
				}
			}
		}
		
		// ********* CLUSTER GENERATION *********
		
		if( gems.Length > 0 )
		{
			for (int i = 0; i < holeCount; ++i)
			{
				int xPos = (int)UnityEngine.Random.Range(1.0f, p.m_size.x);
				int yPos = (int)UnityEngine.Random.Range(1.0f, p.m_size.y);
				{
					{
						// Only empty cells become holes, so the key is never a duplicate for Add.
						if (string.IsNullOrEmpty(gems[xPos, yPos]))
						{
							// Key is the row-major cell index, e.g. y 3, x 5 on width 10 gives 35.
							holes.Add((int)(yPos * p.m_size.x + xPos), 0);
							gems[xPos, yPos] = "kd_Dirt";
						}
					}
				}
			}
		}
	
	}
	
	//=========================================================================
	//		GetDigginCount()
	//-------------------------------------------------------------------------
	//
	// params : none
	//
	// result : returns the number of diggins that exist
	//
	// note : used mostly for bigloops
	//=========================================================================
	public static int GetDigginCount()
	{
		if(!m_bDigginDataLoaded)
		{
			Debug.LogError("Diggin Data Not Loaded Yet!");
			return 0;
		}
		
		return m_DigginData.Count;	
	}
	
	//=========================================================================
	//		NormalRand()
	//---------------------------------------------------------------------------
	// The following math functions are to achieve a normal distribution for
	// the placements and values of our diggins 
	//	Should not be a problem - those maths functions can be altered and add-to
	//	by anybobody needin to alter the normal distribution of their diggins
	//=========================================================================
	public static double NormalRand(double mean, double stdev)
	{
		double p;
		
		// Uniform value in [0,1] turned into a normal sample by the inverse CDF.
		p = UnityEngine.Random.value;
		
		//call inverse cumulative normal distribution to get a normal distribution.
		return InverseCumNormalDist(p, mean, stdev);
	}
	
	//=========================================================================
	//		InverseCumNormalDist()
	//-------------------------------------------------------------------------
	//
	// params : p, mean, stdev
	//
	// result : returns a value or height for a diggin to be placed
	//
	// see NormalRand() for more info
	//
	//=========================================================================
	public static double InverseCumNormalDist(double p, double mean, double stdev)
	{
		double dMax;
		double dMin;
		double dDiff;
		double dZCalc;
		double Threshold = 0.0000005;
		double dZOut;
		double dRet;
		int Trials = 0;

		// Bisection over z in [-6, 6]; beyond that the CDF is clamped to 0 or 1.
		dMin = -6;
		dMax = 6;
		dZCalc = (dMin + dMax) / 2;
		do
		{
			dZOut = CumNormalDist(dZCalc);
			if(p > dZOut)
			{
				dMin = dZCalc;
			}
			else
			{
				dMax = dZCalc;
			}
			dDiff = dZCalc;
			dZCalc = (dMin + dMax) / 2;
			// Stops when the relative step falls below the threshold, or after 200 halvings.
			if(dZCalc == 0.0)
				dRet = Mathf.Abs((float)dDiff);
			else
				dRet = Mathf.Abs((float)(dDiff / dZCalc - 1));

			Trials += 1;

		} while(dRet > Threshold && Trials < 200);
		
		// Scales the standard z into the requested mean and spread, e.g. z 1, mean 50, sd 10 gives
		// 60.
		return dZCalc * stdev + mean;
	}

	//=========================================================================
	//		CumNormalDist()
	//-------------------------------------------------------------------------
	//
	// params : z
	//
	// result : more normal distribution crazyness
	//
	// see NormalRand() for more info
	//=========================================================================
	public static double CumNormalDist(double z)
	{
		double p;
		double b5;
		double b4;
		double b3;
		double b2;
		double b1;
		double K;
		double ExpValue;

		p = 0.2316419;
		b5 = 1.330274429;
		b4 = -1.821255978;
		b3 = 1.781477937;
		b2 = -0.356563782;
		b1 = 0.31938153;

		// Outside ±6 the CDF is returned as exactly 0 or 1.
		if(z > 6.0)
			return 1.0; // this guards against overflow
		if(z < -6.0)
			return 0.0;

		if(z >= 0.0)
		{
			K = 1.0 / (1.0 + p * z);
			ExpValue = Mathf.Exp((float)(-z * z / 2)) * ((((K * b5 + b4) * K + b3) * K + b2) * K + b1);

			return 1.0 - 0.39894228 * ExpValue * K;
		}

		// Negative z uses the symmetry of the normal curve, returning the lower tail directly.
		K = 1.0 / (1.0 - p * z);
		ExpValue = Mathf.Exp((float)(-z * z / 2)) * ((((K * b5 + b4) * K + b3) * K + b2) * K + b1);

		return 0.39894228 * ExpValue * K;
	}
}
