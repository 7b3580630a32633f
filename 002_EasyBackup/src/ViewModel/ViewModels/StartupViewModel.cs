/*
 * Drives the start screen's slides: a command parameter selects one TypeOfActivity, whose
 * translated title and text are shown and whose numeric value is stored in WhichSlideIsActive.
 * When the language changes, the active slide is loaded again so its texts follow the new
 * language. Other commands open backup settings, the recovery waiting view or expert mode.
 */
using System;
using System.Windows.Input;
using AlbeLix.Commands;
using AlbeLix.ViewModels;
using AbDefault;
using AbLanguage;
using AbLanguage.Model;
using EasyBackup.Model;
using EasyBackup.Model.Enums;
using EasyBackup.ViewModel.Commands;

namespace EasyBackup.ViewModel.ViewModels
{
    internal class StartupViewModel : BaseViewModel
    {
        private string _slideShowText;
        private string _slideShowTitle;
        
        public string SlideShowText
        {
            get => _slideShowText;
            set => SetProperty(ref _slideShowText, value);
        }

        public string SlideShowTitle
        {
            get => _slideShowTitle;
            set => SetProperty(ref _slideShowTitle, value);
        }

        private int _whichSlideIsActive;
        
        public int WhichSlideIsActive
        {
            get => _whichSlideIsActive;
            set => SetProperty(ref _whichSlideIsActive, value);
        }

        public ICommand ExpertModeCommand { get; }
        
        public ICommand BtnFirstSlideCommand { get; }
        
        public ICommand OpenBackupSettingsCommand { get; } = new OpenBackupSettingsCommand();
        
        /// <summary>
        /// Recovery waits for the device with IsBackup set to false and returns to the start screen
        /// afterwards.
        /// </summary>
        public ICommand OpenWaitForRecoveryCommand { get; } = new OpenWaitForUSBViewCommand(new WaitForUSBViewSettings()
        {
            IsBackup = false,
            ReturnToView = EBViewKind.Startup
        });

        public StartupViewModel()
        {
            AbstractApplication.Language.LanguageChanged += LanguageChanged;
            BtnFirstSlideCommand = new RelayCommand(BtnFirstSlide);
            ExpertModeCommand = new RelayCommand(ExpertMode);
            // Shows the backup slide as the first slide on start.
            BtnFirstSlide(TypeOfActivity.BackUp);
        }

        private void ExpertMode(object? obj)
        {
            MainViewModel.GetInstance().SetCurrentView(EBViewKind.Expert, null);
        }

        private void BtnFirstSlide(object obj)
        {
            // The parameter is turned into text and parsed, so both a member name such as
            // "Recovery" and an int from LanguageChanged, whose text is its digits, are accepted.
            // If parsing fails, activity holds the enum's default value.
            Enum.TryParse(obj.ToString(), out TypeOfActivity activity);
            WhichSlideIsActive = (int) activity;
            
            // A value that matches no case still sets WhichSlideIsActive but leaves title and text
            // unchanged.
            switch (activity)
            {
                case TypeOfActivity.BackUp:
                    SlideShowTitle = AbstractApplication.Language.GetTranslation("EasyBackup.Welcome.Backup.Title");
                    SlideShowText = AbstractApplication.Language.GetTranslation("EasyBackup.Welcome.Backup.Description");
                    break;
                case TypeOfActivity.Recovery:
                    SlideShowTitle = AbstractApplication.Language.GetTranslation("EasyBackup.Welcome.Recovery.Title");
                    SlideShowText = AbstractApplication.Language.GetTranslation("EasyBackup.Welcome.Recovery.Description");
                    break;
                case TypeOfActivity.ExpertMode:
                    SlideShowTitle = AbstractApplication.Language.GetTranslation("EasyBackup.Welcome.ExpertMode.Title");
                    SlideShowText = AbstractApplication.Language.GetTranslation("EasyBackup.Welcome.ExpertMode.Description");
                    break;
            }
        }
        
        private void LanguageChanged(LanguageMeta newLanguage)
        {
            // Passes the stored int back through BtnFirstSlide, so the same slide is reloaded with
            // the new language's texts.
            BtnFirstSlide(WhichSlideIsActive);
        }
    }
}
