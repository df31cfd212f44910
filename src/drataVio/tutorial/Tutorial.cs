/*
 * Lazily built registry of tutorial steps, keyed by each step's stepName, with one static accessor
 * per step. The first call to an accessor or to Reset runs Init, which creates one instance of
 * every step and keeps it in a static dictionary. Every later call for the same name therefore
 * returns that same shared instance. Reset asks each registered step to reset itself, and asking
 * for an unregistered name throws.
 */
using System;
using System.Collections.Generic;
using drataVio.core;
using drataVio.models;
using drataVio.models.types;
using drataVio.tutorial;

namespace drataVio.tutorial
{
	class Tutorial
	{
		/// <summary>
		/// Stays null until Init has built it. It is never rebuilt after that.
		/// </summary>
		static Dictionary<string, ATutorialStep> _steps;
		
		/// <summary>
		/// Guards Init so that the dictionary is built only once.
		/// </summary>
		static bool _initialized;
		static void Init() {
			if (_initialized) { return; }
			// Each key is a step's static stepName, so two steps with the same name would make the
			// collection initializer's Add throw ArgumentException. Constructing the steps runs
			// their constructors, and many of them read Models.i18n, so that must be ready before
			// the first accessor call. Welcome2 and Welcome3 are not registered; they are reached
			// only through Welcome's successor.
			_steps = new Dictionary<string, ATutorialStep>{
			    {Welcome.stepName, new Welcome()},
			    {GroupWarSectorSolo.stepName, new GroupWarSectorSolo()},
			    {GroupWarSectorGrouped.stepName, new GroupWarSectorGrouped()},
                {MapHint.stepName, new MapHint()},
                {Victory.stepName, new Victory()},
                {ShopHint.stepName, new ShopHint()},
                {TransferWaresHint.stepName, new TransferWaresHint()},
                {EnergyHint.stepName, new EnergyHint()},
                {BarracksHint.stepName, new BarracksHint()},
                {DefenseHint.stepName, new DefenseHint()},
                {NoTrainingHint.stepName, new NoTrainingHint()},
                {TrainingHint.stepName, new TrainingHint()},
                {OutpostHint.stepName, new OutpostHint()},
                {OutpostAvailableHint.stepName, new OutpostAvailableHint()},
                {RadomeReadyHint.stepName, new RadomeReadyHint()},
			    {GroupNoRadomeHint.stepName, new GroupNoRadomeHint()},
                {MainBuildingHint.stepName, new MainBuildingHint()},
                {PVPHint.stepName, new PVPHint()},
                {NextlistHint.stepName, new NextlistHint()},
                {AvatarHint.stepName, new AvatarHint()},
                {ProfileHint.stepName, new ProfileHint()},
                {MenuHint.stepName, new MenuHint()},

			};
			// This is set only after _steps is assigned. If a step constructor throws,
			// _initialized stays false and the next call tries again.
			_initialized = true;
		}
		
		/// <summary>
		/// Private lookup behind every accessor. It ensures Init has run, then throws a plain
		/// Exception naming the step if the name is unknown.
		/// </summary>
		static ATutorialStep Step(string stepName) {
			Init();
			if (!_steps.ContainsKey(stepName)) { throw new Exception("illegal tutorial step called: " + stepName); }
			return _steps[stepName];
		}

		/// <summary>
		/// Does not rebuild the dictionary. Each existing step instance resets itself, so step
		/// references that callers already hold remain the registered ones.
		/// </summary>
		public static void Reset() {
			Init();
			foreach (KeyValuePair<string, ATutorialStep> keyValuePair in _steps) {
				keyValuePair.Value.Reset();
			}
		}

		/// <summary>
		/// The accessors below differ only in the stepName they pass to Step.
		/// </summary>
		public static ATutorialStep WelcomeStep() {
			return Step(Welcome.stepName);
		}

		public static ATutorialStep GroupWarSectorSoloStep() {
			return Step(GroupWarSectorSolo.stepName);
		}

		public static ATutorialStep GroupWarSectorGroupedStep() {
			return Step(GroupWarSectorGrouped.stepName);
		}
		
		public static ATutorialStep MapStep() {
			return Step(MapHint.stepName);
		}

		public static ATutorialStep VictoryStep() {
			return Step(Victory.stepName);
		}

		public static ATutorialStep ShopStep() {
			return Step(ShopHint.stepName);
		}
		
		public static ATutorialStep TransferWaresStep() {
			return Step(TransferWaresHint.stepName);
		}

        public static ATutorialStep EnergyStep()
        {
            return Step(EnergyHint.stepName);
        }

        public static ATutorialStep BarracksStep()
        {
            return Step(BarracksHint.stepName);
        }

        public static ATutorialStep DefenseStep()
        {
            return Step(DefenseHint.stepName);
        }

		public static ATutorialStep NoTrainingStep() {
			return Step(NoTrainingHint.stepName);
		}

		public static ATutorialStep TrainingStep() {
			return Step(TrainingHint.stepName);
		}

        public static ATutorialStep OutpostStep()
        {
			return Step (OutpostHint.stepName);
        }
		
		public static ATutorialStep OutpostAvailableStep() {
			return Step(OutpostAvailableHint.stepName);
		}

        public static ATutorialStep RadomeReadyStep()
        {
			return Step(RadomeReadyHint.stepName);
        }

		public static ATutorialStep GroupNoRadomeStep() {
			return Step(GroupNoRadomeHint.stepName);
		}

		public static ATutorialStep MainBuildingStep() {
			return Step(MainBuildingHint.stepName);
		}

		public static ATutorialStep PVPStep() {
			return Step(PVPHint.stepName);
		}
		
		public static ATutorialStep NextlistStep() {
			return Step(NextlistHint.stepName);
		}

		public static ATutorialStep AvatarStep() {
			return Step(AvatarHint.stepName);
		}
        
        public static ATutorialStep MenuStep() {
			return Step(MenuHint.stepName);
		}
        
        public static ATutorialStep ProfileStep() {
			return Step(ProfileHint.stepName);
		}
	}
}
