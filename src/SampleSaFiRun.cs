#region Using directives

using Agilent.CYVOTOR.Interfaces;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.SpectrumAnalyzer;
using Agilent.Cdf.Api;

#endregion


namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
    public class SampleSaFiRun
    {
        #region Private members

        private double[] m_myOutBuckets;

        #endregion // Private members


        #region Constructor(s)

        public SampleSaFiRun(double[] outDataBuf, double startFreq, double stopFreq, SessionId session)
        {
            // Buffers shorter than 20 points are ignored; the sweep never runs and the buffer is
            // left untouched.
            if ((outDataBuf == null) || (outDataBuf.Length < 20))
                return;

            int howMany = outDataBuf.Length;

            bool zeroSpan = false;
            double deltaFreq = stopFreq - startFreq;
            // Resolution bandwidth is the span divided by 150, so a 30 MHz span gives 200 kHz.
            double myRbw = deltaFreq / 150;     // For graph to look "normal", and as if Sweep mode.
            // A stop at or below the start means zero span: stop is pinned to start and the widest
            // resolution bandwidth is used.
            if (deltaFreq <= 0)
            {
                deltaFreq = 0;
                stopFreq = startFreq;   // This is zero_span, so use same frequency
                myRbw = 2.0e+6d;        // Go to widest RBW possible.
                zeroSpan = true;
            }
            // The bandwidth is clamped to 10 Hz..2 MHz before the shared limiter picks an allowed
            // value.
            if (myRbw > 2.0e+6)
                myRbw = 2.0e+6;         // More than 2 Mhz is not supported.
            if (myRbw < 10.0d)     // Resolution BW is at least 10 Hz.
                myRbw = 10.0d;
            double myConstrRbw = SharedSA.LimitSelectSaResBw(zeroSpan, myRbw);  // Use video filtering?
            // Video filtering is on for zero span or when the constrained bandwidth is at least
            // 100 kHz.
            bool myVideoFilter = zeroSpan || (myConstrRbw >= 1e+5D);
            double myRes = 0;
            FILiteNameSpace.FISpec.DifFilterShapeEnum myShape = FILiteNameSpace.FISpec.DifFilterShapeEnum.IF_GAUSS_250K_CHANNEL;
            double myVid = 0;
            SharedSA.DeriveFinalBwState(myConstrRbw, myVideoFilter, IFBandwidthSelection.ViaVideoPanel, AdjustmentModeEnum.Internal, ref myRes, ref myShape, ref myVid);

            FILiteNameSpace.FISpec mySpec = new FILiteNameSpace.FISpec(FILiteNameSpace.FISpec.AnalyzerCategory.SA);
            mySpec.StartFreq = startFreq;       // Sample SA sweep start and stop frequencies
            mySpec.StopFreq = stopFreq;
            mySpec.NumPoints = howMany;
            mySpec.ResBw = myRes;
            mySpec.VidBw = myVid;
            mySpec.IfBwSelect = myShape;

            if (zeroSpan)
                mySpec.MeasurementType = FILiteNameSpace.FISpec.MeasurementTypeEnum.ZERO_SPAN;
            else
                mySpec.MeasurementType = myVideoFilter ? FILiteNameSpace.FISpec.MeasurementTypeEnum.SWEEP : FILiteNameSpace.FISpec.MeasurementTypeEnum.SWEEP;

            // The callback fills this array in place, so the caller's buffer receives the data.
            m_myOutBuckets = outDataBuf;    // In case 'MD' format, this will hold latest available data.

            SaFiConnection mySafiConn = new SaFiConnection(null);

            SaFiInteraction mySafiInteractor = new SaFiInteraction(mySafiConn,
                                                            null, null, DoReceiveAndProcess,
                                                            null, DoMeasComplete, null);

            SaFiInteractorCargo myWorkerGuide = new SaFiInteractorCargo(null);


                        // The FILite instance is the lock, so a run never overlaps other code that
                        // locks the same instance.
                        lock (FILiteNameSpace.FILite.Instance)
                        {
                            mySafiInteractor.Run(mySpec, myWorkerGuide, session); 
                        }


        }



        #endregion // Constructor(s)



        #region Private methods

        /// <summary>
        /// Method to receive and process data, called by Fi-interface layer.
        /// </summary>
        /// <param name="safiResults"></param>
        /// <param name="guide"></param>
        /// <returns>True if done, false if to be called again.</returns>
        private bool DoReceiveAndProcess(FILiteNameSpace.SaResultsFI safiResults, SaFiInteractorCargo guide)
        {
            double[] useBuffer = m_myOutBuckets;
            int index = 0;
            // Points are written starting at index 0 of the caller's buffer.
            int lastBucket = safiResults.GetAvailableSaBuckets(useBuffer, index);

            // The last bucket filled reaching the buffer's last index ends the callbacks.
            return lastBucket >= (useBuffer.Length - 1);
        }

        private void DoMeasComplete(FILiteNameSpace.SaResultsFI safiResults, SaFiInteractorCargo guide)
        {
        }

        #endregion // Private methods


    }
}
