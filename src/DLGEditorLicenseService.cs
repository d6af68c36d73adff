/*
 * Answers the engine's customization and licensing queries with fixed results. The license check
 * does nothing and simulation is ignored. SimulatorMode and WSEnvStatus are plain stored values
 * that start at their defaults.
 */
using System;
using com.dassault_systemes.dsxdev.codegen.Infra.Interfaces;

namespace DialogDesignerEditor
{
    class DLGEditorLicenseService : VSDICustoSwitcherService
    {
        private VSDWSEnvironmentStatus     _envSetting;
        private bool                       _simulMode;

        public DLGEditorLicenseService()
        {
        }
        // Allow cusomizer to simulate
        public bool SimulatorMode
        {
            get { return _simulMode; }
            set { _simulMode = value; }
        }
        // Allow workspace to specify which environment is it in
        public VSDWSEnvironmentStatus WSEnvStatus
        {
            get { return _envSetting; }
            set { _envSetting = value; }
        }

        public void CheckLicenseSwitcher()
        {
        }
        public VSDAddinAuthorizationLevel GetAuthorizationLevelSwitcher()
        {
            // Returned unconditionally, so neither the environment status nor the simulator
            // setting changes the level.
            return VSDAddinAuthorizationLevel.VSD_LIC_AUTH_FULL;
        }

        //Security related API
        public void SimulateSwitcher(String iDSGenFilePath, VSDIDDSimulationConfig iConfig)
        {
            // Backward: Never occurs
        }
    }

}
