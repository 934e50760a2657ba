/*
 * Moves a garage camera between seven stations that are linked as a graph of nodes. Start builds
 * the graph and sets Home as the target. Each button handler follows a link, plays a click sound
 * and changes the target position. Update eases the camera toward that position every frame. Start
 * must run before any button call, because the handlers read m_Nodes and m_Target, which Start
 * fills.
 */
using UnityEngine;
using System.Collections.Generic;

public class GarageCameraControl : MonoBehaviour {
	public GameObject m_Home;
	public GameObject m_Cargo;
	public GameObject m_Radar;
	public GameObject m_Coolant;
	public GameObject m_Fuel;
	public GameObject m_Hull;
	public GameObject m_Drill;

	/// <summary>
	/// The keys are the station objects. Neighbours are stored as GameObjects and looked up here,
	/// so every linked neighbour must also be a key.
	/// </summary>
	private Dictionary<GameObject, Node> m_Nodes = new Dictionary<GameObject, Node>();

	private Node m_Target;
	private Vector3 m_TargetPosition;
	
	private bool bNotRead;
	
	public static Texture2D whiteTexture;
	
	/// <summary>
	/// The texture is created lazily as a single white pixel and cached in CameraController's
	/// static field, not in this class's own field.
	/// </summary>
	public static Texture2D WhiteTexture
	{
		get{
			if(CameraController.whiteTexture == null)
			{
				CameraController.whiteTexture = new Texture2D(1, 1);
				CameraController.whiteTexture.SetPixel(0,0, Color.white);
				CameraController.whiteTexture.Apply();
			}
			return CameraController.whiteTexture;
		}
	}

	void Start(){
		Debug.Log("!!!GarageCameraControl!!!!");
		// Node arguments are self, up, down, left, right. Dictionary.Add throws on a null or
		// repeated key, so all seven fields must be assigned and distinct. Links are not mutual:
		// Cargo's right leads to Home, but Home's left leads to Drill.
		m_Nodes.Add(m_Home, new Node(m_Home, m_Radar, m_Fuel, m_Drill, m_Hull, "Home"));
		m_Nodes.Add(m_Cargo, new Node(m_Cargo, m_Radar, m_Drill, null, m_Home, "Cargo"));
		m_Nodes.Add(m_Radar, new Node(m_Radar, null, m_Home, m_Cargo, m_Coolant, "Radar"));
		m_Nodes.Add(m_Coolant, new Node(m_Coolant, m_Radar, m_Hull, m_Home, null, "Coolant"));
		m_Nodes.Add(m_Drill, new Node(m_Drill, m_Cargo, m_Fuel, null, m_Home, "Drill"));
		m_Nodes.Add(m_Hull, new Node(m_Hull, m_Coolant, m_Fuel, m_Home, null, "Hull"));
		m_Nodes.Add(m_Fuel, new Node(m_Fuel, m_Home, null, m_Drill, m_Hull, "Fuel"));

		m_Target = m_Nodes[m_Home];
		m_TargetPosition = m_Target.self.transform.position;
	}

	void Update () {
		float tFrametime = Time.deltaTime;
		if(tFrametime <= 0)
		{
			tFrametime = 0.0333667f;
		}

		// Each frame covers 16.5% of the remaining distance. For example, 10 units away becomes
		// 8.35 after one frame, so the glide speed depends on frame rate. The -10 z offset keeps
		// the camera in front of the station.
		transform.position = Vector3.Lerp(transform.position, m_TargetPosition + new Vector3(0.0f, 0.0f, -10.0f), 0.165f);
	}

	public void UpPressed()
	{
		// A null link means there is no station in that direction, so nothing moves and no sound
		// plays.
		if (m_Target.up != null) {
			SoundSource2D.PlaySound("Button_Light");
			m_Target = m_Nodes[m_Target.up];
			m_TargetPosition = m_Target.self.transform.position;
		}
	}

	public void DownPressed()
	{
		if (m_Target.down != null) {
			SoundSource2D.PlaySound("Button_Light");
			m_Target = m_Nodes[m_Target.down];
			m_TargetPosition = m_Target.self.transform.position;
		}
	}

	public void LeftPressed()
	{
		if (m_Target.left != null) {
			SoundSource2D.PlaySound("Button_Light");
			m_Target = m_Nodes[m_Target.left];
			m_TargetPosition = m_Target.self.transform.position;
		}
	}

	public void RightPressed()
	{
		if (m_Target.right != null) {
			SoundSource2D.PlaySound("Button_Light");
			m_Target = m_Nodes[m_Target.right];
			m_TargetPosition = m_Target.self.transform.position;
		}
	}

	public void UpperRightPressed()
	{
		// The diagonal shortcuts work only from Home.
		if (m_Target.self == m_Home) {
			SoundSource2D.PlaySound("Button_Light");
			m_Target = m_Nodes[m_Coolant];
			m_TargetPosition = m_Target.self.transform.position;
		}
	}

	public void UpperLeftPressed()
	{
		if (m_Target.self == m_Home) {
			SoundSource2D.PlaySound("Button_Light");
			m_Target = m_Nodes[m_Cargo];
			m_TargetPosition = m_Target.self.transform.position;
		}
	}
	
	public void ItemsPressed()
	{
		// From any station other than Home, this returns to Home.
		if (m_Target.self != m_Home) {
			SoundSource2D.PlaySound("Button_Light");
			m_Target = m_Nodes[m_Home];
			m_TargetPosition = m_Target.self.transform.position;
		}
	}
	
	public void OnClickWithName(string name)
	{
		// Only "Home" triggers the resume broadcast. Any other name is ignored.
		if(name == "Home")
		{
			Object[] objs = FindObjectsOfType(typeof(GameObject));
			foreach(GameObject go in objs)
			{
				go.SendMessage("OnResumeGame", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	/// <summary>
	/// A graph vertex holding its station and up to four neighbours, where null marks an edge.
	/// Links are one-way.
	/// </summary>
	public class Node
	{
		public GameObject self;
		public GameObject up;
		public GameObject down;
		public GameObject left;
		public GameObject right;
		public string levelName;
		
		public Node(GameObject _self, GameObject _up, GameObject _down, GameObject _left, GameObject _right, string _levelName = null)
		{
			self = _self;
			up = _up;
			down = _down;
			left = _left;
			right = _right;
			levelName = _levelName;
		}
	}
	
	void OnDrawGizmos()
	{
		// Gizmos can draw in edit mode before Start has built the graph, so empty or unset state
		// is skipped.
		if(m_Nodes != null)
		if(m_Nodes.Count > 0)
		if(m_Target != null)
			DrawLinks(m_Target.self);
	}
	
	void DrawLinks(GameObject gc)
	{
		// Only the current target's outgoing links are drawn. The colours are red for up, blue for
		// down, green for left and yellow for right.
		Node curNode = m_Nodes[gc];
		Vector3 nodePos = curNode.self.transform.position;
		if(curNode.up != null)
		{
			Gizmos.color = Color.red;
			Gizmos.DrawLine(nodePos, m_Nodes[curNode.up].self.transform.position);
		}
		
		if(curNode.down != null)
		{
			Gizmos.color = Color.blue;
			Gizmos.DrawLine(nodePos, m_Nodes[curNode.down].self.transform.position);
		}
		
		if(curNode.left != null)
		{
			Gizmos.color = Color.green;
			Gizmos.DrawLine(nodePos, m_Nodes[curNode.left].self.transform.position);
		}
		
		if(curNode.right != null)
		{
			Gizmos.color = Color.yellow;
			Gizmos.DrawLine(nodePos, m_Nodes[curNode.right].self.transform.position);
		}
	}
}
