/*
 * Grid-searches PID gains for a Ballance. Ballance calls doupdate each step, and each gain set
 * runs several timed trials toward random targets. The summed squared error is averaged and
 * decides whether the set becomes bestFound. Once KD would pass its range, the Ballance component
 * is disabled.
 */
using UnityEngine;

public class PIDOptimizer
{
    public Ballance ballance;

    public Vector2 KP_range = new Vector2(0.1f, 1.5f) * 1000;
    public Vector2 KI_range = new Vector2(0.1f, 1.5f) * 1000;
    public Vector2 KD_range = new Vector2(0.1f, 1.5f) * 1000;
    public float step = 100;
    private float evaluationTime = 3;
    private int evaluationCount = 5;

    private int evaluationIndex;
    private float error;
    private float timer;
    /// <summary>
    /// w holds the best averaged error; -999 marks that nothing is scored yet, so the first
    /// summarized candidate always wins.
    /// </summary>
    public Vector4 bestFound = new Vector4(0, 0, 0, -999);

    public PIDOptimizer(Ballance ballanceModule)
    {
        ballance = ballanceModule;
        ballance.pidController.KP = KP_range.x;
        ballance.pidController.KI = KI_range.x;
        ballance.pidController.KD = KD_range.x;
    }


    public void UpdateError()
    {
        error += ballance.pidController.error.sqrMagnitude;
    }

    private void SummarizeCandidate()
    {
        // Example: 5 trials of 3 s each give a divisor of 15.
        error /= evaluationTime * evaluationCount;

        if (error < bestFound.w || bestFound.w < 0)
        {
            bestFound = ballance.pidController.GetKPID();
            bestFound.w = error;

            Debug.Log("New best found = " + bestFound);
        }

        error = 0;
    }

    void FinishOptimization()
    {
        ballance.enabled = false;
    }


    public void NextCandidate()
    {
        Vector3 pid = ballance.pidController.GetKPID();

        // Steps KP like an odometer digit; overflowing resets it and carries into KI, then KD.
        // With range 100–1500 and step 100, KP takes 15 values.
        pid.x += step;
        if (pid.x > KP_range.y)
        {
            pid.x = KP_range.x;
            pid.y += step;
            if (pid.y > KI_range.y)
            {
                pid.y = KI_range.x;
                pid.z += step;
                if (pid.z > KD_range.y)
                {
                    FinishOptimization();
                }
            }
        }

        ballance.pidController.SetKPID(pid.x, pid.y, pid.z);
    }

    public void doupdate(float deltaTime)
    {
        // Do timer thing
        if (timer >= evaluationTime)
        {
            timer = 0;
            evaluationIndex++; // Iterate over evaluations with simmilar parameters

            if (evaluationIndex >= evaluationCount) // Finished a configuration test
            {
                evaluationIndex = 0;
                SummarizeCandidate();
                NextCandidate();
            }

            // Each new trial starts from cleared PID state and a random target within 0.15 of the
            // viewport centre.
            ballance.pidController.ResetValues();
            ballance.pidController.setTargetValue(Random.insideUnitCircle * 0.15f + new Vector2(0.5f, 0.5f));
        }

        UpdateError();

        timer += deltaTime;
    }
}
