/*
 * Builds a scrolling credits list once, then loops it for as long as the object stays active.
 * Awake caches the list and anchor transforms and records the list's start position. It then calls
 * PopulateCredits, which spawns one NGUI label row per entry through SpawnLabel, and SpawnLabel
 * inserts blank rows through AddSpace between groups. After the last entry, a marker object is
 * parented into the list; each Update moves the list up and snaps it back to the start position
 * once the marker's world height passes the top anchor. OnBackButtonPressed hides the object and
 * flags a rewind, which Update performs on the first frame after it is enabled again.
 */
using UnityEngine;

public class CreditsScript : MonoBehaviour 
{
	/// <summary>
	/// Only two values. OnBackButtonPressed sets eLeft, and the next Update consumes it: it rewinds
	/// the list and switches back to eEntered.
	/// </summary>
	private enum State
	{
		eEntered,
		eLeft,
	}
	
	/// <summary>
	/// Selects which prefab SpawnLabel clones and how many spacer rows go before it when a person
	/// row came just before: six for eCompanyTitle, three for eSection, one for eTitle and none for
	/// ePerson.
	/// </summary>
	private enum Label
	{
	 	eCompanyTitle,
		eSection,
		eTitle,
		ePerson,
	}
	
	/// <summary>
	/// Parent of every spawned row. Update moves only this transform, so all rows scroll together,
	/// and its world position at Awake is the point each loop restarts from.
	/// </summary>
	[SerializeField] public GameObject CreditsText;
	/// <summary>
	/// Its world height is the threshold the marker must exceed before the list snaps back.
	/// </summary>
	[SerializeField] public GameObject TopAnchor;
	
	[SerializeField] public GameObject Credits_Company_Title;
	[SerializeField] public GameObject Credits_Section_Title;
	[SerializeField] public GameObject Credits_Title;
	/// <summary>
	/// Also cloned, with empty text, for every spacer row, so each spacer is as tall as a person
	/// row.
	/// </summary>
	[SerializeField] public GameObject Credits_Person;
	/// <summary>
	/// Prefab for the marker placed after the last entry; the clone's transform is what Update
	/// compares against the anchor.
	/// </summary>
	[SerializeField] public GameObject HitchHiker;
	/// <summary>
	/// Distance per second along the list's own up axis. For example, 1.0 at 60 frames per second
	/// moves about 0.0167 units each frame. Zero stops the scroll, and a negative value moves the
	/// list downward.
	/// </summary>
	[SerializeField] public float TextSpeed = 1.0F;
	
	private Transform _topAnchorTransform;
	private Transform _hitchHikerTransform;
	private Transform _creditsTextTransform;
	
	/// <summary>
	/// Running count of every spawned object (labels, spacers and the marker), used as a
	/// zero-padded three-digit name prefix so that names sort in creation order; the seventh object
	/// becomes "007_...". Past 999 the prefix grows to four digits, and sorting by name no longer
	/// matches creation order.
	/// </summary>
	private int _counter;
	
	/// <summary>
	/// Set by each person row and cleared by the next header. A gap therefore appears only where a
	/// header follows names, never between consecutive names or between a header and the header
	/// right after it.
	/// </summary>
	private bool _bAddSpace;
	
	private State _state;
	
	/// <summary>
	/// World position of the list taken in Awake, before any row is spawned; both loop restarts and
	/// re-entry restore it.
	/// </summary>
	private Vector3 _startingTextPosition;
	/// <summary>
	/// Runs once per object lifetime, so the rows are built only once. The transforms are cached
	/// before PopulateCredits runs because every spawned row is parented under the list transform.
	/// </summary>
	private void Awake()
	{
		// Only logs an error; the build below still runs.
		if( Credits_Title == null || Credits_Person == null || Credits_Section_Title == null )
		{
			Logger.LogError( "Credits are missing a prefab!  Credits will not display properly!" );
		}
		
		if( TopAnchor != null)
		{
			_topAnchorTransform = TopAnchor.transform;
		}
		else
		{
			Logger.LogError("ERROR: Anchors NOT attached to CreditsScript.cs");
		}

		if( CreditsText != null )
		{
			_creditsTextTransform = CreditsText.transform;
		}
		else
		{
			Logger.LogError("ERROR: No credits text attached to CreditsScript.cs");
		}
		// Starts in eEntered so the first Update does not rewind. The position recorded next is
		// taken before any rows are added and before any scrolling.
		_state = State.eEntered;
		_startingTextPosition = _creditsTextTransform.position;
		PopulateCredits(); 
	}
	
	/// <summary>
	/// Each frame, applies a pending rewind, moves the list up, then rewinds again if the marker
	/// has gone past the anchor. Update does not run while the object is inactive, so scrolling
	/// pauses whenever the screen is hidden.
	/// </summary>
	private void Update()
	{
		// The rewind comes before the move, so the first frame after re-entry starts one step
		// above the start position rather than from where the list stopped.
		if( _state == State.eLeft )
		{
			_creditsTextTransform.position = _startingTextPosition;
			_state = State.eEntered;
		}

		// Translate defaults to the object's own space, so the list follows its local up axis.
		// Multiplying by frame time keeps the speed the same at any frame rate.
		_creditsTextTransform.Translate( Vector3.up * Time.deltaTime * TextSpeed );
		// Compares world heights with a strict greater-than. For example, with the anchor at 1.00,
		// a marker at 0.99 and a step of 0.02, the marker reaches 1.01 and the list rewinds this
		// frame; landing exactly on 1.00 waits one more frame.
		if( _hitchHikerTransform.position.y > _topAnchorTransform.position.y)
		{
			_creditsTextTransform.position = _startingTextPosition;
		}
	}
	
	/// <summary>
	/// The flag is set first because deactivation stops Update. The rewind then happens on the
	/// first frame after the object is enabled again, and the spawned rows are kept rather than
	/// rebuilt.
	/// </summary>
	public void OnBackButtonPressed()
	{
		_state = State.eLeft;
		gameObject.SetActive( false );
	}

	/// <summary>
	/// Called once, from Awake. Call order is row order: each call appends one row, and SpawnLabel
	/// chooses gaps from the row before, so moving an entry or changing its label type changes the
	/// spacing around it.
	/// </summary>
	private void PopulateCredits()
	{
		// The first header gets no leading gap because _bAddSpace starts false.
		SpawnLabel ( "PRILETIA", Label.eCompanyTitle );
		// A section right after a company title gets no gap either, since only person rows set the
		// flag.
		SpawnLabel ( "PRILETIA MINNEAPOLIS", Label.eSection );
		
		SpawnLabel ( "Vice President, Licensed Business Unit", Label.eTitle );
			SpawnLabel ( "Alder Ashcombe", Label.ePerson );
		SpawnLabel ( "Senior Director, Finance and Operations", Label.eTitle );
			SpawnLabel ( "Brisa Bellweather", Label.ePerson );

		// Follows a person row, so three spacers go in before this section.
		SpawnLabel ( "Production", Label.eSection );
		SpawnLabel ( "Vice, President, Production", Label.eTitle );
			SpawnLabel ( "Corin Carrow", Label.ePerson );
		SpawnLabel ( "Producer", Label.eTitle );
			SpawnLabel ( "Delphine Dunmore", Label.ePerson );
		SpawnLabel ( "Senior Mobile Project Manager", Label.eTitle );
			SpawnLabel ( "Emrys Everly", Label.ePerson );

		SpawnLabel ( "Marketing", Label.eSection );
		SpawnLabel ( "Director, Marketing", Label.eTitle );
			SpawnLabel ( "Faye Fairhurst", Label.ePerson );
		SpawnLabel ( "Associate Brand Manager", Label.eTitle );
			SpawnLabel ( "Gideon Greythorne", Label.ePerson );

		SpawnLabel ( "PRILETIA MOBILE", Label.eSection );
		SpawnLabel ( "Director, Mobile Planning and Operations", Label.eTitle );
			SpawnLabel ( "Halle Hollins", Label.ePerson );
		SpawnLabel ( "Executive Producer", Label.eTitle );
			SpawnLabel ( "Ivo Ingram", Label.ePerson );
		SpawnLabel ( "Senior Manager, Mobile Marketing", Label.eTitle );
			SpawnLabel ( "Juno Jessup", Label.ePerson );
		SpawnLabel ( "Manager, Mobile Analytics", Label.eTitle );
			SpawnLabel ( "Kasimir Kettering", Label.ePerson );

		SpawnLabel ( "Digital Distribution", Label.eSection );
		SpawnLabel ( "Vice President, Global Digital and Mobile Sales", Label.eTitle );
			SpawnLabel ( "Lark Lindqvist", Label.ePerson );
		SpawnLabel ( "Director, Digital Distribution", Label.eTitle );
			SpawnLabel ( "Milo Marlowe", Label.ePerson );

		SpawnLabel ( "Business and Legal Affairs", Label.eSection );
		SpawnLabel ( "Senior Director, Business & Legal Affairs", Label.eTitle );
			SpawnLabel ( "Nell Northcott", Label.ePerson );
		SpawnLabel ( "Senior Director, Legal", Label.eTitle );
			SpawnLabel ( "Oren Oakridge", Label.ePerson );
		SpawnLabel ( "Counsel", Label.eTitle );
			SpawnLabel ( "Priya Pennick", Label.ePerson );
		SpawnLabel ( "Associate Counsel", Label.eTitle );
			SpawnLabel ( "Quentin Quarrie", Label.ePerson );
		SpawnLabel ( "Clearance Paralegal", Label.eTitle );
			SpawnLabel ( "Rhea Rosslyn", Label.ePerson );
		
		SpawnLabel ( "Quality Assurance", Label.eSection );
		SpawnLabel ( "Senior Director, Quality Assurance", Label.eTitle );
			SpawnLabel ( "Silas Stanmore", Label.ePerson );

		SpawnLabel ( "Director, Quality Assurance", Label.eTitle );
			SpawnLabel ( "Tova Thorley", Label.ePerson );

		SpawnLabel ( "Senior QA Manager", Label.eTitle );
			SpawnLabel ( "Ulla Underhill", Label.ePerson );

		SpawnLabel ( "ELLETEC Senior Platform Lead", Label.eTitle );
			SpawnLabel ( "Viggo Valdane", Label.ePerson );

		// A title after a person row gets one spacer before it. The names below it are consecutive
		// person rows with no spacers between them.
		SpawnLabel ( "ELLETEC Submissions Team", Label.eTitle );

			SpawnLabel ( "Wren Westbrook", Label.ePerson );
			SpawnLabel ( "Yara Yardley", Label.ePerson );
			SpawnLabel ( "Zeno Ashcombe", Label.ePerson );
			SpawnLabel ( "Alder Bellweather", Label.ePerson );

		SpawnLabel ( "ELLETEC Testers", Label.eTitle );
			SpawnLabel ( "Brisa Carrow", Label.ePerson );
			SpawnLabel ( "Corin Dunmore", Label.ePerson );
			SpawnLabel ( "Delphine Everly", Label.ePerson );

		SpawnLabel ( "Quality Assurance Quebec", Label.eSection );
		SpawnLabel ( "QA Associate Project Lead", Label.eTitle );
			SpawnLabel ( "Emrys Fairhurst", Label.ePerson );

		SpawnLabel ( "QA Floor Lead", Label.eTitle );
			SpawnLabel ( "Faye Greythorne", Label.ePerson );

		SpawnLabel ( "QA Testers", Label.eTitle );
			SpawnLabel ( "Gideon Hollins", Label.ePerson );
			SpawnLabel ( "Halle Ingram", Label.ePerson );
			SpawnLabel ( "Ivo Jessup", Label.ePerson );
			SpawnLabel ( "Juno Kettering", Label.ePerson );
			SpawnLabel ( "Kasimir Lindqvist", Label.ePerson );
			SpawnLabel ( "Lark Marlowe", Label.ePerson );

		SpawnLabel ( "QA Senior Project Lead", Label.eTitle );
			SpawnLabel ( "Milo Northcott", Label.ePerson );

		SpawnLabel ( "QA Manager", Label.eTitle );
			SpawnLabel ( "Nell Oakridge", Label.ePerson );

		SpawnLabel ( "QA Director", Label.eTitle );
			SpawnLabel ( "Oren Pennick", Label.ePerson );

		SpawnLabel ( "QA Lead Database Specialist", Label.eTitle );
			SpawnLabel ( "Priya Quarrie", Label.ePerson );

		SpawnLabel ( "QA Database Specialists", Label.eTitle );
			SpawnLabel ( "Quentin Rosslyn", Label.ePerson );

		SpawnLabel ( "QA IT Lead", Label.eTitle );
			SpawnLabel ( "Rhea Stanmore", Label.ePerson );

		SpawnLabel ( "QA IT Technicians", Label.eTitle );
			SpawnLabel ( "Silas Thorley", Label.ePerson );
			SpawnLabel ( "Tova Underhill", Label.ePerson );

		SpawnLabel ( "Admin Technician", Label.eTitle );
			SpawnLabel ( "Ulla Valdane", Label.ePerson );

		SpawnLabel ( "HR Generalist", Label.eTitle );
			SpawnLabel ( "Viggo Westbrook", Label.ePerson );

		SpawnLabel ( "Special Thanks", Label.eTitle );	
			SpawnLabel ( "Wren Yardley", Label.ePerson );
			SpawnLabel ( "Yara Ashcombe", Label.ePerson );
			SpawnLabel ( "Zeno Bellweather", Label.ePerson );
			SpawnLabel ( "Alder Carrow", Label.ePerson );
			SpawnLabel ( "Brisa Dunmore", Label.ePerson );
			SpawnLabel ( "Corin Everly", Label.ePerson );
			SpawnLabel ( "Delphine Fairhurst", Label.ePerson );
			SpawnLabel ( "Emrys Greythorne", Label.ePerson );
			SpawnLabel ( "Faye Hollins", Label.ePerson );
			SpawnLabel ( "Gideon Ingram", Label.ePerson );
			SpawnLabel ( "Halle Jessup", Label.ePerson );
			SpawnLabel ( "Ivo Kettering", Label.ePerson );
			SpawnLabel ( "Juno Lindqvist", Label.ePerson );
			SpawnLabel ( "Kasimir Marlowe", Label.ePerson );
			SpawnLabel ( "Lark Northcott", Label.ePerson );
			SpawnLabel ( "Milo Oakridge", Label.ePerson );
			SpawnLabel ( "Nell Pennick", Label.ePerson );
			SpawnLabel ( "Oren Quarrie", Label.ePerson );
		
		// A company title after person rows, so six spacers separate it from the group before.
		SpawnLabel ( "Brightfold", Label.eCompanyTitle );
		SpawnLabel ( "Producer", Label.eTitle );
			SpawnLabel ( "Priya Rosslyn", Label.ePerson );
		SpawnLabel ( "Creative Designer", Label.eTitle );
			SpawnLabel ( "Quentin Stanmore", Label.ePerson );
		SpawnLabel ( "Game Designer", Label.eTitle );
			SpawnLabel ( "Rhea Thorley", Label.ePerson );
		SpawnLabel ( "Level Desiger", Label.eTitle );
			SpawnLabel ( "Silas Underhill", Label.ePerson );
		SpawnLabel ( "Artistic Director", Label.eTitle );
			SpawnLabel ( "Tova Valdane", Label.ePerson );
		SpawnLabel ( "Concept Artist/UI", Label.eTitle );
			SpawnLabel ( "Ulla Westbrook", Label.ePerson );
		SpawnLabel ( "Technical Director", Label.eTitle );
			SpawnLabel ( "Viggo Yardley", Label.ePerson );
		SpawnLabel ( "Lead Programmer", Label.eTitle );
			SpawnLabel ( "Wren Ashcombe", Label.ePerson );
		SpawnLabel ( "Game Programmers", Label.eTitle );
			SpawnLabel ( "Yara Bellweather", Label.ePerson );
			SpawnLabel ( "Zeno Carrow", Label.ePerson );
			SpawnLabel ( "Alder Dunmore", Label.ePerson );
			SpawnLabel ( "Brisa Everly", Label.ePerson );
			SpawnLabel ( "Corin Fairhurst", Label.ePerson );
			SpawnLabel ( "Delphine Greythorne", Label.ePerson );
			SpawnLabel ( "Emrys Hollins", Label.ePerson );
			SpawnLabel ( "Faye Ingram", Label.ePerson );
		SpawnLabel ( "3D Artists", Label.eTitle );
			SpawnLabel ( "Gideon Jessup", Label.ePerson );
			SpawnLabel ( "Halle Kettering", Label.ePerson );
		SpawnLabel ( "3D Animators", Label.eTitle );
			SpawnLabel ( "Ivo Lindqvist", Label.ePerson );
			SpawnLabel ( "Juno Marlowe", Label.ePerson );
		SpawnLabel ( "Sound Designer", Label.eTitle );
			SpawnLabel ( "Kasimir Northcott", Label.ePerson );
		SpawnLabel ( "Quality Assurance", Label.eTitle );
			SpawnLabel ( "Lark Oakridge", Label.ePerson );
			SpawnLabel ( "Milo Pennick", Label.ePerson );
			SpawnLabel ( "Nell Quarrie", Label.ePerson );
		SpawnLabel ( "VP production", Label.eTitle );
			SpawnLabel ( "Oren Rosslyn", Label.ePerson );
		SpawnLabel ( "President and Executive Producer", Label.eTitle );
			SpawnLabel ( "Priya Stanmore", Label.ePerson );
	
		SpawnLabel ( "Special Thanks", Label.eTitle );
			SpawnLabel ( "Quentin Thorley", Label.ePerson );
			SpawnLabel ( "Rhea Underhill", Label.ePerson );
			SpawnLabel ( "Silas Valdane", Label.ePerson );
			SpawnLabel ( "Tova Westbrook", Label.ePerson );
			SpawnLabel ( "Ulla Yardley", Label.ePerson );
			SpawnLabel ( "Viggo Ashcombe", Label.ePerson );
		
		// This company title is followed directly by person rows with no title in between, so no
		// single-line gap appears under it.
		SpawnLabel ( "CalteVo", Label.eCompanyTitle );
			SpawnLabel ( "Wren Bellweather", Label.ePerson );
			SpawnLabel ( "Yara Carrow", Label.ePerson );
			SpawnLabel ( "Zeno Dunmore", Label.ePerson );
			SpawnLabel ( "Alder Everly", Label.ePerson );
			SpawnLabel ( "Brisa Fairhurst", Label.ePerson );
			SpawnLabel ( "Corin Greythorne", Label.ePerson );
			SpawnLabel ( "Delphine Hollins", Label.ePerson );
			SpawnLabel ( "Emrys Ingram", Label.ePerson );
			SpawnLabel ( "Faye Jessup", Label.ePerson );
			SpawnLabel ( "Gideon Kettering", Label.ePerson );
			SpawnLabel ( "Halle Lindqvist", Label.ePerson );
			SpawnLabel ( "Ivo Marlowe", Label.ePerson );
			SpawnLabel ( "Juno Northcott", Label.ePerson );
			SpawnLabel ( "Kasimir Oakridge", Label.ePerson );
			SpawnLabel ( "Lark Pennick", Label.ePerson );
			SpawnLabel ( "Milo Quarrie", Label.ePerson );
			SpawnLabel ( "Nell Rosslyn", Label.ePerson );
			SpawnLabel ( "Oren Stanmore", Label.ePerson );
			SpawnLabel ( "Priya Thorley", Label.ePerson );
			SpawnLabel ( "Quentin Underhill", Label.ePerson );
			SpawnLabel ( "Rhea Valdane", Label.ePerson );
			SpawnLabel ( "Silas Westbrook", Label.ePerson );
			SpawnLabel ( "Tova Yardley", Label.ePerson );
			SpawnLabel ( "Ulla Ashcombe", Label.ePerson );
			SpawnLabel ( "Viggo Bellweather", Label.ePerson );
			SpawnLabel ( "Wren Carrow", Label.ePerson );
			SpawnLabel ( "Yara Dunmore", Label.ePerson );
			SpawnLabel ( "Zeno Everly", Label.ePerson );
			SpawnLabel ( "Alder Fairhurst", Label.ePerson );
			SpawnLabel ( "Brisa Greythorne", Label.ePerson );
			SpawnLabel ( "Corin Hollins", Label.ePerson );
			SpawnLabel ( "Delphine Ingram", Label.ePerson );
			SpawnLabel ( "Emrys Jessup", Label.ePerson );
			SpawnLabel ( "Faye Kettering", Label.ePerson );
			SpawnLabel ( "Gideon Lindqvist", Label.ePerson );
			SpawnLabel ( "Halle Marlowe", Label.ePerson );
			SpawnLabel ( "Ivo Northcott", Label.ePerson );
			SpawnLabel ( "Juno Oakridge", Label.ePerson );
			SpawnLabel ( "Kasimir Pennick", Label.ePerson );
			SpawnLabel ( "Lark Quarrie", Label.ePerson );
			SpawnLabel ( "Milo Rosslyn", Label.ePerson );
			SpawnLabel ( "Nell Stanmore", Label.ePerson );
			SpawnLabel ( "Oren Thorley", Label.ePerson );
			SpawnLabel ( "Priya Underhill", Label.ePerson );
			SpawnLabel ( "Quentin Valdane", Label.ePerson );
			SpawnLabel ( "Rhea Westbrook", Label.ePerson );
			SpawnLabel ( "Silas Yardley", Label.ePerson );
			SpawnLabel ( "Tova Ashcombe", Label.ePerson );
			SpawnLabel ( "Ulla Bellweather", Label.ePerson );
			SpawnLabel ( "Viggo Carrow", Label.ePerson );
			SpawnLabel ( "Wren Dunmore", Label.ePerson );
			SpawnLabel ( "Yara Everly", Label.ePerson );
			SpawnLabel ( "Zeno Fairhurst", Label.ePerson );
			SpawnLabel ( "Alder Greythorne", Label.ePerson );
			SpawnLabel ( "Brisa Hollins", Label.ePerson );
			SpawnLabel ( "Corin Ingram", Label.ePerson );
			SpawnLabel ( "Delphine Jessup", Label.ePerson );
			SpawnLabel ( "Emrys Kettering", Label.ePerson );
			SpawnLabel ( "Faye Lindqvist", Label.ePerson );
			SpawnLabel ( "Gideon Marlowe", Label.ePerson );
			SpawnLabel ( "Halle Northcott", Label.ePerson );
			SpawnLabel ( "Ivo Oakridge", Label.ePerson );
			SpawnLabel ( "Juno Pennick", Label.ePerson );
			SpawnLabel ( "Kasimir Quarrie", Label.ePerson );
			SpawnLabel ( "Lark Rosslyn", Label.ePerson );
			SpawnLabel ( "Milo Stanmore", Label.ePerson );
			SpawnLabel ( "Nell Thorley", Label.ePerson );
			SpawnLabel ( "Oren Underhill", Label.ePerson );
			SpawnLabel ( "Priya Valdane", Label.ePerson );
			SpawnLabel ( "Quentin Westbrook", Label.ePerson );
			SpawnLabel ( "Rhea Yardley", Label.ePerson );
			SpawnLabel ( "Silas Ashcombe", Label.ePerson );
			SpawnLabel ( "Tova Bellweather", Label.ePerson );
			SpawnLabel ( "Ulla Carrow", Label.ePerson );
			SpawnLabel ( "Viggo Dunmore", Label.ePerson );
			SpawnLabel ( "Wren Everly", Label.ePerson );
			SpawnLabel ( "Yara Fairhurst", Label.ePerson );
			SpawnLabel ( "Zeno Greythorne", Label.ePerson );
			SpawnLabel ( "Alder Hollins", Label.ePerson );
			SpawnLabel ( "Brisa Ingram", Label.ePerson );
			SpawnLabel ( "Corin Jessup", Label.ePerson );
			SpawnLabel ( "Delphine Kettering", Label.ePerson );
			SpawnLabel ( "Emrys Lindqvist", Label.ePerson );
			SpawnLabel ( "Faye Marlowe", Label.ePerson );
			SpawnLabel ( "Gideon Northcott", Label.ePerson );
			SpawnLabel ( "Halle Oakridge", Label.ePerson );
			SpawnLabel ( "Ivo Pennick", Label.ePerson );
			SpawnLabel ( "Juno Quarrie", Label.ePerson );
			SpawnLabel ( "Kasimir Rosslyn", Label.ePerson );
			SpawnLabel ( "Lark Stanmore", Label.ePerson );
			SpawnLabel ( "Milo Thorley", Label.ePerson );
			SpawnLabel ( "Nell Underhill", Label.ePerson );
			SpawnLabel ( "Oren Valdane", Label.ePerson );
			SpawnLabel ( "Priya Westbrook", Label.ePerson );
			SpawnLabel ( "Quentin Yardley", Label.ePerson );
			SpawnLabel ( "Rhea Ashcombe", Label.ePerson );
			SpawnLabel ( "Silas Bellweather", Label.ePerson );
			SpawnLabel ( "Tova Carrow", Label.ePerson );
			SpawnLabel ( "Ulla Dunmore", Label.ePerson );
			SpawnLabel ( "Viggo Everly", Label.ePerson );
			SpawnLabel ( "Wren Fairhurst", Label.ePerson );
			SpawnLabel ( "Yara Greythorne", Label.ePerson );
			SpawnLabel ( "Zeno Hollins", Label.ePerson );
			SpawnLabel ( "Alder Ingram", Label.ePerson );
			SpawnLabel ( "Brisa Jessup", Label.ePerson );
			SpawnLabel ( "Corin Kettering", Label.ePerson );
			SpawnLabel ( "Delphine Lindqvist", Label.ePerson );
			SpawnLabel ( "Emrys Marlowe", Label.ePerson );
			SpawnLabel ( "Faye Northcott", Label.ePerson );
			SpawnLabel ( "Gideon Oakridge", Label.ePerson );
			SpawnLabel ( "Halle Pennick", Label.ePerson );
			SpawnLabel ( "Ivo Quarrie", Label.ePerson );
			SpawnLabel ( "Juno Rosslyn", Label.ePerson );
			SpawnLabel ( "Kasimir Stanmore", Label.ePerson );
			SpawnLabel ( "Lark Thorley", Label.ePerson );
			SpawnLabel ( "Milo Underhill", Label.ePerson );
			SpawnLabel ( "Nell Valdane", Label.ePerson );
			SpawnLabel ( "Oren Westbrook", Label.ePerson );
			SpawnLabel ( "Priya Yardley", Label.ePerson );
			SpawnLabel ( "Quentin Ashcombe", Label.ePerson );
			SpawnLabel ( "Rhea Bellweather", Label.ePerson );
			SpawnLabel ( "Silas Carrow", Label.ePerson );
			SpawnLabel ( "Tova Dunmore", Label.ePerson );
			SpawnLabel ( "Ulla Everly", Label.ePerson );
			SpawnLabel ( "Viggo Fairhurst", Label.ePerson );
			SpawnLabel ( "Wren Greythorne", Label.ePerson );
			SpawnLabel ( "Yara Hollins", Label.ePerson );
			SpawnLabel ( "Zeno Ingram", Label.ePerson );
			SpawnLabel ( "Alder Jessup", Label.ePerson );
			SpawnLabel ( "Brisa Kettering", Label.ePerson );
			SpawnLabel ( "Corin Lindqvist", Label.ePerson );
			SpawnLabel ( "Delphine Marlowe", Label.ePerson );
			SpawnLabel ( "Emrys Northcott", Label.ePerson );
			SpawnLabel ( "Faye Oakridge", Label.ePerson );
			SpawnLabel ( "Gideon Pennick", Label.ePerson );
			SpawnLabel ( "Halle Quarrie", Label.ePerson );
			SpawnLabel ( "Ivo Rosslyn", Label.ePerson );
			SpawnLabel ( "Juno Stanmore", Label.ePerson );
			SpawnLabel ( "Kasimir Thorley", Label.ePerson );
			SpawnLabel ( "Lark Underhill", Label.ePerson );
			SpawnLabel ( "Milo Valdane", Label.ePerson );
			SpawnLabel ( "Nell Westbrook", Label.ePerson );
			SpawnLabel ( "Oren Yardley", Label.ePerson );
			SpawnLabel ( "Priya Ashcombe", Label.ePerson );
			SpawnLabel ( "Quentin Bellweather", Label.ePerson );
			SpawnLabel ( "Rhea Carrow", Label.ePerson );
			SpawnLabel ( "Silas Dunmore", Label.ePerson );
			SpawnLabel ( "Tova Everly", Label.ePerson );
			SpawnLabel ( "Ulla Fairhurst", Label.ePerson );
			SpawnLabel ( "Viggo Greythorne", Label.ePerson );
			SpawnLabel ( "Wren Hollins", Label.ePerson );
			SpawnLabel ( "Yara Ingram", Label.ePerson );
			SpawnLabel ( "Zeno Jessup", Label.ePerson );
			SpawnLabel ( "Alder Kettering", Label.ePerson );
			SpawnLabel ( "Brisa Lindqvist", Label.ePerson );
			SpawnLabel ( "Corin Marlowe", Label.ePerson );
			SpawnLabel ( "Delphine Northcott", Label.ePerson );
			SpawnLabel ( "Emrys Oakridge", Label.ePerson );
			SpawnLabel ( "Faye Pennick", Label.ePerson );
			SpawnLabel ( "Gideon Quarrie", Label.ePerson );
			SpawnLabel ( "Halle Rosslyn", Label.ePerson );
			SpawnLabel ( "Ivo Stanmore", Label.ePerson );
			SpawnLabel ( "Juno Thorley", Label.ePerson );
			SpawnLabel ( "Kasimir Underhill", Label.ePerson );
			SpawnLabel ( "Lark Valdane", Label.ePerson );
			SpawnLabel ( "Milo Westbrook", Label.ePerson );
			SpawnLabel ( "Nell Yardley", Label.ePerson );
			SpawnLabel ( "Oren Ashcombe", Label.ePerson );
			SpawnLabel ( "Priya Bellweather", Label.ePerson );
			SpawnLabel ( "Quentin Carrow", Label.ePerson );
			SpawnLabel ( "Rhea Dunmore", Label.ePerson );
			SpawnLabel ( "Silas Everly", Label.ePerson );
			SpawnLabel ( "Tova Fairhurst", Label.ePerson );
			SpawnLabel ( "Ulla Greythorne", Label.ePerson );
			SpawnLabel ( "Viggo Hollins", Label.ePerson );
			SpawnLabel ( "Wren Ingram", Label.ePerson );
			SpawnLabel ( "Yara Jessup", Label.ePerson );
			SpawnLabel ( "Zeno Kettering", Label.ePerson );
			SpawnLabel ( "Alder Lindqvist", Label.ePerson );
			SpawnLabel ( "Brisa Marlowe", Label.ePerson );
			SpawnLabel ( "Corin Northcott", Label.ePerson );
			SpawnLabel ( "Delphine Oakridge", Label.ePerson );
			SpawnLabel ( "Emrys Pennick", Label.ePerson );
			SpawnLabel ( "Faye Quarrie", Label.ePerson );
			SpawnLabel ( "Gideon Rosslyn", Label.ePerson );
			SpawnLabel ( "Halle Stanmore", Label.ePerson );
			SpawnLabel ( "Ivo Thorley", Label.ePerson );
			SpawnLabel ( "Juno Underhill", Label.ePerson );
			SpawnLabel ( "Kasimir Valdane", Label.ePerson );

		// One spacer between the last name and the marker. AddSpace is called directly here, so
		// the flag left set by the final person row stays set and is never consumed.
		AddSpace (1);
		// Cloned, scaled and parented like a label, but nothing reads a UILabel from it, so the
		// marker prefab needs no label component. Its transform is kept for the anchor check in
		// Update.
		_hitchHikerTransform = ((GameObject)Instantiate( HitchHiker )).transform;
		_hitchHikerTransform.gameObject.name = string.Format("{0:000}_hitchhiker", ++_counter);
		// Parenting makes the marker move with the list; Update moves only the list transform, so
		// an unparented marker would not scroll.
		_hitchHikerTransform.parent = _creditsTextTransform;
		// Setting the parent keeps the world transform and adjusts local scale and rotation to
		// compensate. Resetting them makes the marker take on the list's scale and rotation.
		_hitchHikerTransform.localScale = Vector3.one;
		_hitchHikerTransform.localRotation = Quaternion.identity;
		// Ten blank rows that follow the marker in both naming and child order.
		AddSpace (10);
	}
	
	/// <summary>
	/// Clones the prefab for lblType, inserting any pending gap first, then names, parents and
	/// fills the clone. Every Label value needs a case here: an unhandled value leaves creditLabel
	/// null, and the naming line then throws.
	/// </summary>
	private void SpawnLabel ( string text, Label lblType )
	{
		Transform creditLabel = null;
		switch( lblType )
		{
			case Label.eCompanyTitle:
				creditLabel = ((GameObject)Instantiate( Credits_Company_Title )).transform;
				// The spacers are spawned here, but the label is named and parented only after the
				// switch. In every case the spacers therefore take the lower counter values and
				// come before the label among the list's children.
				if( _bAddSpace)
				{
					AddSpace ( 6 );
					_bAddSpace = false;
				}
				break;
			case Label.eSection:
				creditLabel = ((GameObject)Instantiate( Credits_Section_Title )).transform;
				if( _bAddSpace )
				{
					AddSpace( 3);
					_bAddSpace = false;
				}
				break;
			case Label.eTitle:
				if( _bAddSpace )
				{
					// Here the spacers are added before the clone, unlike the two cases above. The
					// result is the same because naming and parenting happen later.
					AddSpace(1);
					_bAddSpace = false;
				}
				creditLabel = ((GameObject)Instantiate( Credits_Title )).transform;
				break;
			case Label.ePerson:
				creditLabel = ((GameObject)Instantiate( Credits_Person )).transform;
				// Marks that a header following this name needs a gap; repeated names just set the
				// flag again.
				_bAddSpace = true;
				break;
		}	
		// Instantiate names the clone after its prefab with a "(Clone)" suffix. For example, the
		// twelfth object cloned from a prefab named Row becomes "012_Row(Clone)".
		creditLabel.gameObject.name = string.Format("{0:000}_{1}", ++_counter, creditLabel.transform.gameObject.name );
		creditLabel.parent = _creditsTextTransform;
		// Each label prefab must have a UILabel on its root object; GetComponent returns null
		// otherwise, and this line throws.
		creditLabel.GetComponent<UILabel>().text = text;
		// Reparenting kept the world transform, so local scale and rotation are reset to make the
		// row inherit the list's. Position is not set here.
		creditLabel.localScale = Vector3.one;
		creditLabel.localRotation = Quaternion.identity;
	}
	
	/// <summary>
	/// Appends the given number of blank rows, each built from the person prefab; zero or a
	/// negative count adds nothing. It never touches _bAddSpace, so callers clear the flag
	/// themselves.
	/// </summary>
	private void AddSpace( int lines)
	{
		for( int i = 0; i < lines; ++i )
		{
			Transform creditLbl = ((GameObject)Instantiate( Credits_Person )).transform;
			creditLbl.parent = _creditsTextTransform;
			creditLbl.GetComponent<UILabel>().text = string.Empty;
			creditLbl.localScale = Vector3.one;
			creditLbl.localRotation = Quaternion.identity;
			// Incremented before use, like the pre-increment in SpawnLabel, so spacers share one
			// numbering sequence with the labels.
			++_counter;
			creditLbl.gameObject.name = string.Format("{0:000}_spacer", _counter );
		}
	}
}
