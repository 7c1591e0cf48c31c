/*
 * Tests how Settings.GetNextFirstRunStep picks the next first-run step from the steps the server
 * sent.
 */
using Dorladex.Models;
using Xunit;

namespace Dorladex.Models.Tests
{
    public class FirstRunStepTests
    {
        [Fact]
        public void NextStepIsTheFirstUnsatisfiedOneInServerOrder()
        {
            // The steps are listed in server order, and AskIntent is already marked viewed.
            var settings = new Settings
            {
                FirstRunSteps = new[] { FirstRunStep.AskIntent, FirstRunStep.PickBillers, FirstRunStep.AddPayday, FirstRunStep.AddPaymentAccount, FirstRunStep.SyncBillers },
                AskIntentViewed = true,
            };

            // With AskIntent satisfied, the next step is the first unsatisfied one, PickBillers.
            Assert.Equal(FirstRunStep.PickBillers, settings.GetNextFirstRunStep(false, false, false));

            settings.FirstRunPickerViewed = true;
            settings.AddPaydayViewed = true;
            // The navigator routes this step by the name it knows it under.
            Assert.Equal(FirstRunStep.AddAccount, settings.GetNextFirstRunStep(false, false, false));

            // A bank already held skips the add-account step; syncing billers waits for a biller.
            Assert.Equal(FirstRunStep.None, settings.GetNextFirstRunStep(false, true, false));
            // With the second argument true and either the first or the third also true, the
            // SyncBillers step comes up as LinkBillers.
            Assert.Equal(FirstRunStep.LinkBillers, settings.GetNextFirstRunStep(true, true, false));
            Assert.Equal(FirstRunStep.LinkBillers, settings.GetNextFirstRunStep(false, true, true));
        }

        [Fact]
        public void NoStepsFromTheServerMeansNoFirstRun()
        {
            // Settings with no FirstRunSteps return None whatever the arguments.
            Assert.Equal(FirstRunStep.None, new Settings().GetNextFirstRunStep(false, false, false));
        }
    }
}
