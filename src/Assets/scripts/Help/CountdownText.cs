/*
 * Floating number labels. initialize places a label above parentObj and, each frame, shows the
 * remaining time of the first matching Ambulance, Hospital, PizzaStore, PizzaVan or School found,
 * truncated to whole seconds and pulsing on each change. initializeForTap instead shows a fixed
 * tap count that rises, fades and destroys itself. One initializer must run before the first
 * Update, which reads mainText and the type they set.
 */
using UnityEngine;

public class CountdownText : MonoBehaviour
{
    public enum CountdownType
    {
        AMBULANCE,
        HOSPITAL,
        PIZZA_DESTINATION,
        PIZZA_STORE,
        SCHOOL,
        TAP
    }
    TextMesh mainText;

    PizzaStore pizzaStore;
    Ambulance ambulance;
    Hospital hospital;
    PizzaVan pizzaVan;
    Victory victory;
    School school;

    Vector3 initialScale;
    Vector3 initialPosition;

    float floatTimer = 0.0f;

    string oldTNumber = "";

    float tapFloatTimer;

    CountdownType countdownType;
    // Use this for initialization
    void Start()
    {

    }

    void LateUpdate()
    {

    }

    void Update()
    {
        if(countdownType != CountdownType.TAP)
        {
            if (countdownType == CountdownType.AMBULANCE)
            {
                mainText.text = ((int)ambulance.getRemainingTime()).ToString();
            }
            else if (countdownType == CountdownType.HOSPITAL)
            {
                mainText.text = ((int)hospital.getRemainingTime()).ToString();
            }
            else if (countdownType == CountdownType.PIZZA_STORE)
            {
                mainText.text = ((int)pizzaStore.getRemainingTime()).ToString();
            }
            else if (countdownType == CountdownType.PIZZA_DESTINATION)
            {
                mainText.text = ((int)pizzaVan.getRemainingTime()).ToString();
            }
            else if (countdownType == CountdownType.SCHOOL)
            {
                mainText.text = ((int)school.getRemainingTime()).ToString();
            }
            animate();
        } else if(countdownType == CountdownType.TAP)
        {
            animateForTap();
        }
    }

    public void initialize(CountdownType countdownType, GameObject parentObj)
    {
        mainText = GetComponent<TextMesh>();

        this.countdownType = countdownType;

        // After LookAt, the half turn about its own y turns the label's forward axis away from the
        // camera, so the text reads correctly from there.
        transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        transform.LookAt(Camera.main.transform);
        transform.Rotate(0, 180, 0, Space.Self);

        // Ambulance labels sit 1 unit above the parent, the other kinds 2; pizza-destination
        // labels keep their current position.
        if (countdownType == CountdownType.AMBULANCE)
        {
            ambulance = FindObjectOfType<Ambulance>();
            transform.position = parentObj.transform.position + new Vector3(0, 1, 0);
        }
        else if (countdownType == CountdownType.HOSPITAL)
        {
            hospital = FindObjectOfType<Hospital>();
            transform.position = parentObj.transform.position + new Vector3(0, 2, 0);
        }
        else if (countdownType == CountdownType.PIZZA_STORE)
        {
            pizzaStore = FindObjectOfType<PizzaStore>();
            transform.position = parentObj.transform.position + new Vector3(0, 2, 0);
        }
        else if (countdownType == CountdownType.PIZZA_DESTINATION)
        {
            pizzaVan = FindObjectOfType<PizzaVan>();
        }
        else if(countdownType == CountdownType.SCHOOL)
        {
            school = FindObjectOfType<School>();
            transform.position = parentObj.transform.position + new Vector3(0, 2, 0);
        }

       // The pulse size is twice the 0.01 set above, 0.02; initialPosition is where each pulse
       // restarts.
       initialScale = 2 * mainText.transform.localScale;
       initialPosition = transform.position;
    }

    public void initializeForTap(int remainingTaps, Vector3 worldPosition)
    {
        mainText = GetComponent<TextMesh>();

        // initialScale is read before the 0.015 below and initialPosition before the move; the tap
        // animation uses neither.
        initialScale = 2 * mainText.transform.localScale;
        transform.localScale = new Vector3(0.015f, 0.015f, 0.015f);
        initialPosition = transform.position;
        transform.position = worldPosition;
        countdownType = CountdownType.TAP;
        mainText.text = remainingTaps.ToString();
    }

    void animate()
    {
        Vector3 betweenVector;
        Vector3 cameraPosition = Camera.main.transform.position;
        Vector3 middleViewport = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 25));
        middleViewport.y = transform.position.y;

        // The look target is the camera shifted by the reverse of the label's horizontal offset
        // from the view centre at depth 25, so every label's facing is the same regardless of
        // where it sits on screen.
        float betweenX = middleViewport.x - transform.position.x;
        float betweenZ = middleViewport.z - transform.position.z;

        betweenVector = new Vector3(-betweenX, 0, -betweenZ);
        transform.LookAt(cameraPosition + betweenVector);
        transform.Rotate(0, 180, 0, Space.Self);
        // On the first frame and on each new whole second the label snaps back to 0.02, then
        // shrinks by 0.3 × 0.02 per second, for example to 0.014 after one second.
        if (oldTNumber != mainText.text)
        {
            transform.position = initialPosition;
            transform.localScale = initialScale;
            oldTNumber = mainText.text;
        }
        else
        {
            transform.localScale = (mainText.transform.localScale) - Time.deltaTime * initialScale * 0.3f;
        }
    }

    void animateForTap()
    {
        // Rising uses scaled time but the timer uses unscaled time, so while the game is paused
        // the label stops rising yet still fades and is destroyed.
        transform.LookAt(Camera.main.transform);
        transform.Rotate(0, 180, 0, Space.Self);
        transform.Translate(0, 0.4f * Time.deltaTime, 0);

        // From 1.5 s alpha drops by 2 per second, so an opaque label reaches zero at 2 s, when it
        // is destroyed.
        if (tapFloatTimer > 1.5f)
        {
            mainText.color = new Color(mainText.color.r, mainText.color.g, mainText.color.b, mainText.color.a - 2 * Time.unscaledDeltaTime);
            if (tapFloatTimer > 2.0f)
            {
                Destroy(gameObject);
            }
        }
        tapFloatTimer += Time.unscaledDeltaTime;
    }
}
