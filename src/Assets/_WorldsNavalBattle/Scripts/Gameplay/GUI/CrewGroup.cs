/*
 * Binds a panel of sailor slots to an array of workplaces: Init pairs workplace i with serialized
 * slot group i and, for each worker currently assigned there, initializes slot j with that
 * workplace and its j-th assignment property. Slots receive this component's own click handler
 * rather than the caller's delegate, so auto-assign clicks come back through here and are
 * forwarded to whatever callback Init stored. Init must run before any slot can report a click,
 * and OnDisable disposes and clears whatever subscriptions the list holds.
 */
using System;
using System.Collections.Generic;
using Tasks;
using UniRx;
using UnityEngine;
using Workplaces;
using Object = System.Object;

namespace Crew.View
{
    public class CrewGroup : MonoBehaviour
    {
        /// <summary>
        /// Needs one group per workplace, in the same order as the array passed to Init, and each
        /// group's entry count must equal that workplace's MaxWorkers.
        /// </summary>
        [SerializeField] private GUIAssignGroupWorkplaceWorkers[] _guiWorkplacesWorkersCollection;
        private                  Action<GUISailorInteractable>    _onAutoAssignWorkerClick;

        private List<IDisposable> _disposables = new List<IDisposable>();

        private GUISailorInteractableParams _guiSailorInteractableParams;


        public GUIAssignGroupWorkplaceWorkers[] GuiWorkplacesWorkersCollection => _guiWorkplacesWorkersCollection;

        public Workplace[] Workplaces { get; private set; }

        public void Init(Workplace[] workplaces, Action<GUISailorInteractable> onAutoAssignWorkerClick, GUISailorInteractableParams guiSailorInteractableParams)
        {
            Workplaces = workplaces;
            _guiSailorInteractableParams = guiSailorInteractableParams;
            
            // A null or empty array leaves every slot untouched, but the callback is still stored
            // below.
            if ( (Workplaces != null) && (Workplaces.Length != 0) )
            {
                for ( int i = 0;
                      i < Workplaces.Length;
                      i++ )
                {
                    // The check sits inside the loop, so a count mismatch logs once per workplace
                    // and no slot at all is initialized.
                    if ( workplaces.Length != _guiWorkplacesWorkersCollection.Length )
                    {
                        Debug.LogError( "Counts of iworkers and collection doesn't match " + name );
                        continue;
                    }

                    var collection = _guiWorkplacesWorkersCollection[ i ];

                    if ( collection == null )
                    {
                        Debug.LogError( "No guiAssignGroupWorkplaceWorkers" );
                        continue;
                    }

                    if ( workplaces[ i ].MaxWorkers != collection.WorkersEntries.Length )
                    {
                        Debug.LogError( "Count doesn't match " + name );
                        continue;
                    }

                    // Only the assigned count is walked: a workplace with MaxWorkers 4 and 2
                    // assignments initializes entries 0 and 1 and leaves entries 2 and 3 as they
                    // were.
                    for ( int j = 0; j < (int)workplaces[ i ].WorkersAssigned.Count; j++ )
                    {
                        InitWorkerEntry( collection.WorkersEntries[ j ],
                                         Workplaces[ i ],
                                         workplaces[ i ].WorkersAssigned[ j ] );
                    }
                }
            }
            // Storing this after the loop still works, because slots call OnAutoAssignWorkerClick,
            // which reads the field only when a click happens.
            _onAutoAssignWorkerClick = onAutoAssignWorkerClick;
        }


        private void InitWorkerEntry( GUISailorInteractable sailorInteractable, Workplace workersAssignable, ReactiveProperty<TaskWorker> workerAssignment )
        {
            sailorInteractable.Init( workersAssignable, workerAssignment, OnAutoAssignWorkerClick, _guiSailorInteractableParams);
        }


        private void OnDisable()
        {
            _disposables.ForEach( t => t.Dispose() );
            _disposables.Clear();
        }

        /// <summary>
        /// The null-conditional invoke means clicks before Init, or with a null callback, do
        /// nothing.
        /// </summary>
        private void OnAutoAssignWorkerClick( GUISailorInteractable sailorInteractable ) { _onAutoAssignWorkerClick?.Invoke( sailorInteractable ); }
    }
}
