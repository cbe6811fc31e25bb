using UnityEngine;

/// <summary>
/// Adventure Toolkit - Counter Trigger
/// </summary>

[AddComponentMenu("Adventure Toolkit/Event/Counter Trigger")]
public class at_CounterTrigger : MonoBehaviour 
{
	// VARIABLES
	
	// Editor Variables
	[Tooltip("If true, will count based on activation of this object. If false, will count based on this Collider's trigger event.")] 
	public bool countOnActivate;
	[Tooltip("The object to activate upon reaching the Target Count.")] 
	public GameObject activateOnComplete;
	[Tooltip("Optional reference to a specific object to allow during this Collider's trigger event. " +
	         "If this is null, any capsule collider or character controller will be considered valid.")] 
	public GameObject validCollider;
	[Tooltip("If true, this tool will work with only 2D collider components. If false, " +
	         "this tool will work with only 3D collider components. " +
	         "This setting is only necessary if Count On Activate is false.")] 
	public bool configureFor2D;
	[Tooltip("The number to count to before activating another object.")] 
	public int targetCount = 1;
	
	// Private Variables
	private int currentCount;
	private bool logging;
	
	
	/////////////////////////////////
	// MONOBEHAVIOR FUNCTIONS
	/////////////////////////////////
	
	// Available: internal
	void Awake()
	{     	
		logging = Debug.isDebugBuild;
	}
	
	
	// Available: internal
	void OnEnable()
	{
		// Count this instance immediately if using it as a check marker
		if(countOnActivate)
		{
			// In activate mode each enable adds one. Until the target is reached the object
			// switches itself off, so the next SetActive(true) counts again.
			currentCount++;
			// The target is only activated on an exact match; counts past the target do nothing
			// further.
			if(currentCount == targetCount && activateOnComplete != null)
				activateOnComplete.SetActive(true);
			else
				gameObject.SetActive(false);
		}
	}
    
	
	// Available: internal
	void Start()
	{	
		// CHECK: is our activation target valid?
		if(activateOnComplete == null)
		{
			if(logging) Debug.LogError("--- CounterTrigger [Start] : " 
			                           + gameObject.name + " Activate On Complete is missing. Aborting.");
			enabled = false;
		}
		
		// CHECK: is our valid collider defined?
		if(validCollider != null)
		{
			// CHECK: does our valid collider have an invalid collider component?
			if(!configureFor2D && validCollider.GetComponent<Collider>() == null)
			{
				if(logging) Debug.LogError("--- CounterTrigger [Start] : " 
				                           + gameObject.name + " Valid Collider "
				                           + validCollider.name 
				                           + " has no Collider. Aborting.");
				enabled = false;
			}
			else if(configureFor2D && validCollider.GetComponent<Collider2D>() == null)
			{
				if(logging) Debug.LogError("--- CounterTrigger [Start] : " 
				                           + gameObject.name + " Valid Collider "
				                           + validCollider.name 
				                           + " has no Collider2D. Aborting.");
				enabled = false;
			}
			
			// CHECK: is our own collider configured correctly?
			if(!configureFor2D)
			{
				if(gameObject.GetComponent<Collider>() == null)
				{
					if(logging) Debug.LogError("--- CounterTrigger [Start] : " 
					                           + gameObject.name + " has no Collider. Aborting.");
					enabled = false;				
				}
				else if(!gameObject.GetComponent<Collider>().isTrigger)
				{
					if(logging) Debug.LogError("--- CounterTrigger [Start] : " 
					                           + gameObject.name 
					                           + " Collider component Is Trigger is false. Aborting.");
					enabled = false;					
				}
			}
			else
			{
				if(gameObject.GetComponent<Collider2D>() == null)
				{
					if(logging) Debug.LogError("--- CounterTrigger [Start] : " 
					                           + gameObject.name + " has no Collider2D. Aborting.");
					enabled = false;				
				}
				else if(!gameObject.GetComponent<Collider2D>().isTrigger)
				{
					if(logging) Debug.LogError("--- CounterTrigger [Start] : " 
					                           + gameObject.name 
					                           + " Collider2D component Is Trigger is false. Aborting.");
					enabled = false;					
				}
			}
			
			// CHECK: are we wasting our setup?
			if(countOnActivate && logging)
				Debug.LogWarning("--- CounterTrigger [Start] : "
				                 + gameObject.name 
				                 + " is set to Count On Activate but has Valid Collider defined as well. Will ignore colliders.");
		}
		
		currentCount = 0;
		
		// CHECK: is our target count valid?
		if(targetCount <= currentCount)
		{
			if(logging) 
				Debug.LogWarning("--- CounterTrigger [Start] : " 
				                 + gameObject.name 
				                 + " Target Count is less than or equal to current count. Resetting Target Count to " 
				                 + (currentCount + 1).ToString());
			
			targetCount = currentCount + 1;
		}
	}
	
	
	// Available: internal
	void OnTriggerEnter(Collider c)
	{
		Collider validColliderCheck = null;
		
		// CHECK: are we in 2D mode?
		if(configureFor2D)
			return;
		
		// CHECK: are we counting on activate instead of collider count?
		if(countOnActivate)
			return;

		// CHECK: do we have a valid collider reference?
		if(validCollider != null)
			validColliderCheck = validCollider.GetComponent<Collider>();
		
		// CHECK: are we using and engaging non-null object colliders?
		if(gameObject.GetComponent<Collider>() != null
		   && validCollider != null
		   && validColliderCheck != null
		   && validColliderCheck != c)
			return;
		
		// increase the count
		currentCount++;
		// With a targetCount of 3, the third qualifying entry switches on activateOnComplete.
		if(currentCount == targetCount && activateOnComplete != null)
			activateOnComplete.SetActive(true);
	}

	void OnTriggerEnter2D(Collider2D c)
	{
		Collider2D validColliderCheck = null;
		
		// CHECK: are we in 2D mode?
		if(!configureFor2D)
			return;
		
		// CHECK: are we counting on activate instead of collider count?
		if(countOnActivate)
			return;
		
		// CHECK: do we have a valid collider reference?
		if(validCollider != null)
			validColliderCheck = validCollider.GetComponent<Collider2D>();
		
		// CHECK: are we using and engaging non-null object colliders?
		if(gameObject.GetComponent<Collider2D>() != null
		   && validCollider != null
		   && validColliderCheck != null
		   && validColliderCheck != c)
			return;
		
		// increase the count
		currentCount++;
		// Same exact-match rule as the 3D handler, so the target is activated only once.
		if(currentCount == targetCount && activateOnComplete != null)
			activateOnComplete.SetActive(true);
		
	}	
}
