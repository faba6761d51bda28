/*
 * Computes a resolution × resolution grid of points in a compute shader and draws one instanced
 * mesh per point from the shared positions buffer. Update runs a timer that alternates between
 * showing function for functionDuration and morphing from the previous function for
 * transitionDuration. UpdateFunctionOnGPU then sets the uniforms, picks a kernel from the function
 * pair, dispatches it and draws from the same buffer. The buffer exists only between OnEnable and
 * OnDisable.
 */
using UnityEngine;

public class GPUGraph : MonoBehaviour
{
    const int maxResolution = 1000;

    [SerializeField, Range(10, maxResolution)]
    int resolution = 10;

    [SerializeField]
    ComputeShader computeShader;

    [SerializeField]
    Material material;

    [SerializeField]
    Mesh mesh;

    [SerializeField, Min(0f)]
    float functionDuration = 1f, transitionDuration = 1f;

    [SerializeField]
    FunctionLibrary.FunctionName function;

    public enum TransitionMode
    {
        Cycle,
        Random
    }

    [SerializeField]
    TransitionMode transitionMode;

    float duration;

    bool transitioning;

    FunctionLibrary.FunctionName transitionFunction;

    ComputeBuffer positionsBuffer;

    static readonly int
        positionsId = Shader.PropertyToID("_Positions"),
        resolutionId = Shader.PropertyToID("_Resolution"),
        stepId = Shader.PropertyToID("_Step"),
        timeId = Shader.PropertyToID("_Time"),
        transitionProgressId = Shader.PropertyToID("_TransitionProgress");

    void OnEnable()
    {
        // Sized for the maximum resolution, so changing resolution never needs a reallocation;
        // each element is three 4-byte floats.
        positionsBuffer = new ComputeBuffer(maxResolution * maxResolution, 3 * 4);
    }

    void OnDisable()
    {
        positionsBuffer.Release();
        positionsBuffer = null;
    }

    void Update()
    {
        duration += Time.deltaTime;
        if (transitioning)
        {
            if (duration >= transitionDuration)
            {
                // Subtracting rather than zeroing carries the overshoot into the next phase, so
                // phase lengths do not drift with frame time.
                duration -= transitionDuration;
                transitioning = false;
            }
        }
        else if (duration >= functionDuration)
        {
            duration -= functionDuration;
            transitioning = true;
            // The outgoing function is saved before PickNextFunction overwrites function with the
            // new target.
            transitionFunction = function;
            PickNextFunction();
        }

        UpdateFunctionOnGPU();
    }

    void PickNextFunction()
    {
        function = transitionMode == TransitionMode.Cycle ?
            FunctionLibrary.GetNextFunctionName(function) :
            FunctionLibrary.GetRandomFunctionNameOtherThan(function);
    }

    void UpdateFunctionOnGPU()
    {
        // Spacing of the points across the range -1 to 1; resolution 10 gives 0.2.
        float step = 2f / resolution;

        computeShader.SetInt(resolutionId, resolution);
        computeShader.SetFloat(stepId, step);
        computeShader.SetFloat(timeId, Time.time);
        if (transitioning)
        {
            computeShader.SetFloat(
                transitionProgressId,
                Mathf.SmoothStep(0f, 1f, duration / transitionDuration)
            );
        }

        // The index is target + source × FunctionCount, and outside a transition source equals
        // target; with a FunctionCount of 5, morphing from function 1 to function 3 selects kernel
        // 3 + 1 × 5 = 8.
        var kernelIndex = (int) function +
          (int) (transitioning ? transitionFunction : function) *
          FunctionLibrary.FunctionCount;

        computeShader.SetBuffer(kernelIndex, positionsId, positionsBuffer);

        // Rounding up lets a partial group cover the remainder: resolution 10 gives 2 groups per
        // axis.
        int groups = Mathf.CeilToInt(resolution / 8f);
        computeShader.Dispatch(kernelIndex, groups, groups, 1);

        material.SetBuffer(positionsId, positionsBuffer);
        material.SetFloat(stepId, step);
        // A cube of side 2 plus one step of margin around the -1 to 1 grid.
        var bounds = new Bounds(Vector3.zero, Vector3.one * (2f + 2f / resolution));
        Graphics.DrawMeshInstancedProcedural(
            mesh, 0, material, bounds, resolution * resolution
        );
    }
}
